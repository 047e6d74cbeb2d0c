/*
 * Tenant-scoped plot size with a name, area value, area unit and IsActive flag.
 */
using PribeVik.Domain.Common;

namespace PribeVik.Domain.Esm;

public class PlotSize : TenantEntity
{
    public string Name { get; set; }
    public decimal Area { get; set; }
    public string AreaUnit { get; set; }
    public bool IsActive { get; set; }
}
