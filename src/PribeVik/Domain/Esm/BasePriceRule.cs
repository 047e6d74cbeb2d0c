/*
 * Tenant-scoped price entry giving a base price for one plot size and use type, starting from an
 * effective date, with an IsActive flag.
 */
using PribeVik.Domain.Common;

namespace PribeVik.Domain.Esm;

public class BasePriceRule : TenantEntity
{
    public long PlotSizeId { get; set; }
    public PlotSize PlotSize { get; set; }
    public PlotUseType PlotUseType { get; set; }
    public decimal BasePrice { get; set; }
    public DateTime EffectiveFrom { get; set; }
    public bool IsActive { get; set; }
}
