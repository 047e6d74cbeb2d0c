/*
 * Tenant-scoped dealer record with contact details, a commission percentage, a logo address and an
 * IsActive flag.
 */
using PribeVik.Domain.Common;

namespace PribeVik.Domain.Esm;

public class Dealer : TenantEntity
{
    public string Name { get; set; }
    public string CompanyName { get; set; }
    public string CNIC { get; set; }
    public string Phone { get; set; }
    public string Email { get; set; }
    public string Address { get; set; }
    public decimal CommissionPercentage { get; set; }
    public string LogoUrl { get; set; }
    public bool IsActive { get; set; }
}
