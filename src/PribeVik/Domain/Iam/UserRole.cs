/*
 * Tenant-scoped join row giving a User a Role within that tenant.
 */
using PribeVik.Domain.Common;

namespace PribeVik.Domain.Iam;

public class UserRole : TenantEntity
{
    public long UserId { get; set; }
    public User User { get; set; }
    public long RoleId { get; set; }
    public Role Role { get; set; }
}
