/*
 * One line of a GlJournal that posts a debit and a credit amount to a GlAccount, with its own
 * description.
 */
using PribeVik.Domain.Common;

namespace PribeVik.Domain.Fms;

public class GlJournalLine : TenantEntity
{
    public long GlJournalId { get; set; }
    public GlJournal GlJournal { get; set; }
    public long GlAccountId { get; set; }
    public GlAccount GlAccount { get; set; }
    public decimal Debit { get; set; }
    public decimal Credit { get; set; }
    public string Description { get; set; }
}
