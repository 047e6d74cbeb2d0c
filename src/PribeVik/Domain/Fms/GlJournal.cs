/*
 * Tenant-scoped journal header, numbered and dated within a GlPeriod, with a source type, a Draft
 * or Posted status and its GlJournalLine rows.
 */
using PribeVik.Domain.Common;

namespace PribeVik.Domain.Fms;

public class GlJournal : TenantEntity
{
    public string JournalNo { get; set; }
    public DateTime JournalDate { get; set; }
    public long GlPeriodId { get; set; }
    public GlPeriod GlPeriod { get; set; }
    public string Description { get; set; }
    public GlJournalSourceType SourceType { get; set; }
    public GlJournalStatus Status { get; set; }
    public ICollection<GlJournalLine> Lines { get; set; } = new List<GlJournalLine>();
}
