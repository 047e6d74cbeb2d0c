/*
 * Manages role-to-screen permission records through CrudService. Create and full update both run
 * Validate. The five toggle methods each change one flag by passing an anonymous object with only
 * that property.
 */
using Microsoft.EntityFrameworkCore;
using PribeVik.Application.Common.Services;
using PribeVik.Application.Iam.Interfaces;
using PribeVik.Application.Iam.Services.Roles.Dto;
using PribeVik.Common.Models.Responses;
using PribeVik.Domain.Iam;
using PribeVik.Infrastructure.Persistence;

namespace PribeVik.Application.Iam.Services.Roles;

public class RoleScreenPermissionService(ApplicationDbContext db) : CrudService<RoleScreenPermission>(db, "Role screen permission"), IRoleScreenPermissionService
{
    /// <summary>
    /// Checks run in order and stop at the first failure: role, then screen, then duplicate. While
    /// checking, the loaded Role and Screen are assigned to the entity's navigation properties. A
    /// null return means the record is valid. x.Id != p.Id excludes the record itself, so updating
    /// a record without changing its pair is not reported as a duplicate.
    /// </summary>
    private async Task<string> Validate(RoleScreenPermission p) =>
        (p.Role = await Db.Roles.FirstOrDefaultAsync(r => r.Id == p.RoleId)) == null ? "Role not found"
        : (p.Screen = await Db.Screens.FirstOrDefaultAsync(s => s.Id == p.ScreenId)) == null ? "Screen not found"
        : await Set.AnyAsync(x => x.RoleId == p.RoleId && x.ScreenId == p.ScreenId && x.Id != p.Id) ? "Permission for this role and screen already exists"
        : null;

    public Task<Response<GetRoleScreenPermissionResponseDto>> CreateRoleScreenPermissionAsync(CreateRoleScreenPermissionRequestDto request) =>
        CreateAsync<GetRoleScreenPermissionResponseDto>(request, Validate);

    public Task<Response<GetRoleScreenPermissionResponseDto>> GetRoleScreenPermissionByIdAsync(long id) =>
        GetByIdAsync<GetRoleScreenPermissionResponseDto>(id);

    /// <summary>
    /// An empty keyword keeps all records. Otherwise the keyword must appear in the role name or
    /// the screen name.
    /// </summary>
    public Task<Response<ResponseListDto<GetRoleScreenPermissionListResponseDto>>> GetRoleScreenPermissionsAsync(GetRoleScreenPermissionListRequestDto request) =>
        GetListAsync<GetRoleScreenPermissionListResponseDto>(Set.Where(p => string.IsNullOrEmpty(request.Keyword) || p.Role.Name.Contains(request.Keyword) || p.Screen.Name.Contains(request.Keyword)), request);

    public Task<Response<bool>> UpdateRoleScreenPermissionAsync(long id, UpdateRoleScreenPermissionRequestDto request) => UpdateAsync(id, request, Validate);

    public Task<Response<bool>> DeleteRoleScreenPermissionAsync(long id) => DeleteAsync(id);

    /// <summary>
    /// Only CanView is set on the passed object, and the other four methods follow the same pattern
    /// for their own flag.
    /// </summary>
    public Task<Response<bool>> UpdateCanViewAsync(long id, UpdatePermissionValueRequestDto request) => UpdateAsync(id, new { CanView = request.Value });
    public Task<Response<bool>> UpdateCanCreateAsync(long id, UpdatePermissionValueRequestDto request) => UpdateAsync(id, new { CanCreate = request.Value });
    public Task<Response<bool>> UpdateCanEditAsync(long id, UpdatePermissionValueRequestDto request) => UpdateAsync(id, new { CanEdit = request.Value });
    public Task<Response<bool>> UpdateCanDeleteAsync(long id, UpdatePermissionValueRequestDto request) => UpdateAsync(id, new { CanDelete = request.Value });
    public Task<Response<bool>> UpdateCanExportAsync(long id, UpdatePermissionValueRequestDto request) => UpdateAsync(id, new { CanExport = request.Value });
}
