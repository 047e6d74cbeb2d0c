/*
 * Join row between a User and a Tenant; it is a BaseEntity, so only the soft-delete filter
 * applies.
 */
using PribeVik.Domain.Common;
using PribeVik.Domain.Ten;

namespace PribeVik.Domain.Iam;

public class UserTenantAccess : BaseEntity
{
    public long UserId { get; set; }
    public User User { get; set; }
    public long TenantId { get; set; }
    public Tenant Tenant { get; set; }
}
