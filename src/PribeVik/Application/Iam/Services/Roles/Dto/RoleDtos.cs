/*
 * Request and response shapes for roles and their per-screen permissions. Response types extend
 * the create requests to reuse their fields, and the list requests are plain PagedRequestDto
 * subclasses.
 */
using PribeVik.Common.Models;

namespace PribeVik.Application.Iam.Services.Roles.Dto;

public class GetRolesRequestDto : PagedRequestDto;

public class CreateRoleRequestDto
{
    public string Name { get; set; }
    public string Description { get; set; }
}

/// <summary>
/// Reuses Name and Description and adds the id, the active flag, the user count and the creation
/// time.
/// </summary>
public class GetRolesResponseDto : CreateRoleRequestDto
{
    public long Id { get; set; }
    public bool IsActive { get; set; }
    public int UserCount { get; set; }
    public DateTime CreatedAt { get; set; }
}

public class CreateRoleScreenPermissionRequestDto
{
    public long RoleId { get; set; }
    public long ScreenId { get; set; }
    public bool CanView { get; set; }
    public bool CanCreate { get; set; }
    public bool CanEdit { get; set; }
    public bool CanDelete { get; set; }
    public bool CanExport { get; set; }
}

/// <summary>
/// Same fields as the create request, with a separate type name.
/// </summary>
public class UpdateRoleScreenPermissionRequestDto : CreateRoleScreenPermissionRequestDto;

public class GetRoleScreenPermissionListResponseDto : CreateRoleScreenPermissionRequestDto
{
    public long Id { get; set; }
    public string RoleName { get; set; }
    public string ScreenName { get; set; }
    public DateTime CreatedAt { get; set; }
}

public class GetRoleScreenPermissionResponseDto : GetRoleScreenPermissionListResponseDto;

public class GetRoleScreenPermissionListRequestDto : PagedRequestDto;

/// <summary>
/// Carries the single value used by the one-flag permission updates.
/// </summary>
public class UpdatePermissionValueRequestDto
{
    public bool Value { get; set; }
}
