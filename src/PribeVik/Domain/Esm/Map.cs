/*
 * Tenant-scoped map, optionally tied to a Block, whose files are kept as a collection of
 * MapVersion rows.
 */
using PribeVik.Domain.Common;

namespace PribeVik.Domain.Esm;

public class Map : TenantEntity
{
    public string Name { get; set; }
    public long? BlockId { get; set; }
    public Block Block { get; set; }
    public string Description { get; set; }
    public ICollection<MapVersion> Versions { get; set; } = new List<MapVersion>();
}
