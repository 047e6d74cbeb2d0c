/*
 * Screen shared by all tenants, placed under a Module with a code, route, display order and active
 * flag.
 */
using PribeVik.Domain.Common;

namespace PribeVik.Domain.Ten;

public class Screen : BaseEntity
{
    public long ModuleId { get; set; }
    public Module Module { get; set; }
    public string Name { get; set; }
    public string Code { get; set; }
    public string Route { get; set; }
    public int DisplayOrder { get; set; }
    public bool IsActive { get; set; }
}
