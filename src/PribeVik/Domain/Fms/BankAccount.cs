/*
 * Tenant-scoped bank account with bank, title, number, Iban, branch, account type, opening balance
 * and an IsActive flag.
 */
using PribeVik.Domain.Common;

namespace PribeVik.Domain.Fms;

public class BankAccount : TenantEntity
{
    public string BankName { get; set; }
    public string AccountTitle { get; set; }
    public string AccountNumber { get; set; }
    public string Iban { get; set; }
    public string BranchName { get; set; }
    public BankAccountType AccountType { get; set; }
    public decimal OpeningBalance { get; set; }
    public bool IsActive { get; set; }
}
