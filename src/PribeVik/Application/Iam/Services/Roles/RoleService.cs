/*
 * Lists, looks up, creates, toggles and deletes roles through CrudService. A Mapster mapping fills
 * each listed role's user count. Creation blocks duplicate names, and deletion is refused while
 * users hold the role.
 */
using Mapster;
using Microsoft.EntityFrameworkCore;
using PribeVik.Application.Common.Services;
using PribeVik.Application.Iam.Interfaces;
using PribeVik.Application.Iam.Services.Accounts.Dto;
using PribeVik.Application.Iam.Services.Roles.Dto;
using PribeVik.Common.Models.Responses;
using PribeVik.Domain.Iam;
using PribeVik.Infrastructure.Persistence;

namespace PribeVik.Application.Iam.Services.Roles;

public class RoleService(ApplicationDbContext db) : CrudService<Role>(db, "Role"), IRoleService
{
    /// <summary>
    /// The static constructor registers the mapping before RoleService is first used. UserCount
    /// comes from the role's UserRoles count.
    /// </summary>
    static RoleService() => TypeAdapterConfig<Role, GetRolesResponseDto>.NewConfig().Map(d => d.UserCount, s => s.UserRoles.Count);

    public Task<Response<ResponseListDto<GetRolesResponseDto>>> GetRoles(GetRolesRequestDto request) =>
        GetListAsync<GetRolesResponseDto>(Set.Where(r => string.IsNullOrEmpty(request.Keyword) || r.Name.Contains(request.Keyword)), request);

    /// <summary>
    /// Only active roles, sorted by name.
    /// </summary>
    public async Task<Response<List<RoleLookupDto>>> GetRoleLookups() =>
        Response<List<RoleLookupDto>>.Success(await Set.Where(r => r.IsActive).OrderBy(r => r.Name).ProjectToType<RoleLookupDto>().ToListAsync(), "Role lookups retrieved successfully");

    public async Task<Response<bool>> CreateRole(CreateRoleRequestDto request)
    {
        var role = request.Adapt<Role>();
        // A new role always starts active.
        role.IsActive = true;
        // Duplicate names are checked with exact equality, so "Admin" and "admin" are treated as
        // different names.
        var created = await CreateAsync<CreateRoleRequestDto>(role, async r => await Set.AnyAsync(x => x.Name == r.Name) ? "Role name already exists" : null);
        // Turns the typed create result into a bool response that keeps its success flag and
        // message.
        return new Response<bool> { IsSuccess = created.IsSuccess, Result = created.IsSuccess, Message = created.Message };
    }

    public async Task<Response<bool>> ActivateDeactivateRole(long id)
    {
        var role = await Set.FirstOrDefaultAsync(r => r.Id == id);
        if (role == null) return Response<bool>.Failure(NotFound);
        // Flips the current state, so repeated calls alternate between active and inactive.
        role.IsActive = !role.IsActive;
        await Db.SaveChangesAsync();
        return Response<bool>.Success(true, role.IsActive ? "Role activated successfully" : "Role deactivated successfully");
    }

    /// <summary>
    /// A role assigned to any user is refused. Otherwise its screen permissions are marked for
    /// removal, and returning null lets the delete go ahead.
    /// </summary>
    public Task<Response<bool>> DeleteRole(long id) => DeleteAsync(id, async r =>
    {
        if (await Db.UserRoles.AnyAsync(ur => ur.RoleId == r.Id)) return "Role is assigned to users and cannot be deleted";
        Db.RoleScreenPermissions.RemoveRange(Db.RoleScreenPermissions.Where(p => p.RoleId == r.Id));
        return null;
    });
}
