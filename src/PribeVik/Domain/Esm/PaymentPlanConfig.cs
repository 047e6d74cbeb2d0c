/*
 * Tenant-scoped payment plan template: down payment percentage, number of installments, months
 * between them and an IsActive flag.
 */
using PribeVik.Domain.Common;

namespace PribeVik.Domain.Esm;

public class PaymentPlanConfig : TenantEntity
{
    public string Name { get; set; }
    public decimal DownPaymentPercentage { get; set; }
    public int NumberOfInstallments { get; set; }
    public int InstallmentIntervalMonths { get; set; }
    public bool IsActive { get; set; }
}
