/*
 * Provider name and provider id that tie a User to an external sign-in; not tenant-filtered.
 */
using PribeVik.Domain.Common;

namespace PribeVik.Domain.Iam;

public class UserExternalLogin : BaseEntity
{
    public long UserId { get; set; }
    public User User { get; set; }
    public string Provider { get; set; }
    public string ProviderId { get; set; }
}
