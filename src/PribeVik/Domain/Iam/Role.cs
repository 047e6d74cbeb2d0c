/*
 * Tenant-scoped named role with a description and an IsActive flag, linked to users through
 * UserRole rows.
 */
using PribeVik.Domain.Common;

namespace PribeVik.Domain.Iam;

public class Role : TenantEntity
{
    public string Name { get; set; }
    public string Description { get; set; }
    public bool IsActive { get; set; }
    public ICollection<UserRole> UserRoles { get; set; } = new List<UserRole>();
}
