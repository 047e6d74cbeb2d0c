/*
 * Tenant-scoped block with a name, code and description, optionally placed on a Land through the
 * nullable LandId.
 */
using PribeVik.Domain.Common;

namespace PribeVik.Domain.Esm;

public class Block : TenantEntity
{
    public long? LandId { get; set; }
    public Land Land { get; set; }
    public string Name { get; set; }
    public string Code { get; set; }
    public string Description { get; set; }
}
