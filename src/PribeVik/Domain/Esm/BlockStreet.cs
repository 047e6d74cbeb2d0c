/*
 * Tenant-scoped named and coded street that belongs to one Block through its non-nullable BlockId.
 */
using PribeVik.Domain.Common;

namespace PribeVik.Domain.Esm;

public class BlockStreet : TenantEntity
{
    public long BlockId { get; set; }
    public Block Block { get; set; }
    public string Name { get; set; }
    public string Code { get; set; }
}
