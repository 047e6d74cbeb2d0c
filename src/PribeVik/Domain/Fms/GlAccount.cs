/*
 * Tenant-scoped Gl account with a code, name and type, forming a tree through the optional
 * ParentAccountId that points at another GlAccount.
 */
using PribeVik.Domain.Common;

namespace PribeVik.Domain.Fms;

public class GlAccount : TenantEntity
{
    public string Code { get; set; }
    public string Name { get; set; }
    public GlAccountType AccountType { get; set; }
    public long? ParentAccountId { get; set; }
    public GlAccount ParentAccount { get; set; }
    public bool IsActive { get; set; }
}
