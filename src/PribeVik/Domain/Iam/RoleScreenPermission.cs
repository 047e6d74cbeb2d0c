/*
 * Within one tenant, grants one Role the view, create, edit, delete and export rights on one
 * Screen, each as its own flag.
 */
using PribeVik.Domain.Common;
using PribeVik.Domain.Ten;

namespace PribeVik.Domain.Iam;

public class RoleScreenPermission : TenantEntity
{
    public long RoleId { get; set; }
    public Role Role { get; set; }
    public long ScreenId { get; set; }
    public Screen Screen { get; set; }
    public bool CanView { get; set; }
    public bool CanCreate { get; set; }
    public bool CanEdit { get; set; }
    public bool CanDelete { get; set; }
    public bool CanExport { get; set; }
}
