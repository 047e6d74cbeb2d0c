/*
 * Tenant-scoped comment on a User; a delete of that user cascades to it on the client side.
 */
using PribeVik.Domain.Common;

namespace PribeVik.Domain.Iam;

public class UserComment : TenantEntity
{
    public long UserId { get; set; }
    public User User { get; set; }
    public string Comment { get; set; }
}
