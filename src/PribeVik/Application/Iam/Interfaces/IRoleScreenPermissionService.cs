/*
 * Contract for permission rows, each tying a role to a screen with five flags: view, create, edit,
 * delete and export. Besides full CRUD, it offers one method per flag that changes only that flag
 * on a row by id.
 */
using PribeVik.Application.Iam.Services.Roles.Dto;
using PribeVik.Common.Models.Responses;

namespace PribeVik.Application.Iam.Interfaces;

public interface IRoleScreenPermissionService
{
    Task<Response<GetRoleScreenPermissionResponseDto>> CreateRoleScreenPermissionAsync(CreateRoleScreenPermissionRequestDto request);
    Task<Response<GetRoleScreenPermissionResponseDto>> GetRoleScreenPermissionByIdAsync(long id);
    Task<Response<ResponseListDto<GetRoleScreenPermissionListResponseDto>>> GetRoleScreenPermissionsAsync(GetRoleScreenPermissionListRequestDto request);
    Task<Response<bool>> UpdateRoleScreenPermissionAsync(long id, UpdateRoleScreenPermissionRequestDto request);
    Task<Response<bool>> DeleteRoleScreenPermissionAsync(long id);
    /// <summary>
    /// AccountService.GetUserProfileAccessAsync merges these flags across a user's roles, so a flag
    /// granted by any one role applies.
    /// </summary>
    Task<Response<bool>> UpdateCanViewAsync(long id, UpdatePermissionValueRequestDto request);
    Task<Response<bool>> UpdateCanCreateAsync(long id, UpdatePermissionValueRequestDto request);
    Task<Response<bool>> UpdateCanEditAsync(long id, UpdatePermissionValueRequestDto request);
    Task<Response<bool>> UpdateCanDeleteAsync(long id, UpdatePermissionValueRequestDto request);
    Task<Response<bool>> UpdateCanExportAsync(long id, UpdatePermissionValueRequestDto request);
}
