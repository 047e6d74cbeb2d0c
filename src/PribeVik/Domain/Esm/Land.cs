/*
 * Tenant-scoped land parcel with a name, location, description, total area and the unit that area
 * is given in.
 */
using PribeVik.Domain.Common;

namespace PribeVik.Domain.Esm;

public class Land : TenantEntity
{
    public string Name { get; set; }
    public string Location { get; set; }
    public decimal TotalArea { get; set; }
    public string AreaUnit { get; set; }
    public string Description { get; set; }
}
