/*
 * Tenant-scoped named rule that attaches a premium percentage to one plot feature type, with an
 * IsActive flag.
 */
using PribeVik.Domain.Common;

namespace PribeVik.Domain.Esm;

public class PremiumRule : TenantEntity
{
    public string Name { get; set; }
    public FeatureType FeatureType { get; set; }
    public decimal PremiumPercentage { get; set; }
    public bool IsActive { get; set; }
}
