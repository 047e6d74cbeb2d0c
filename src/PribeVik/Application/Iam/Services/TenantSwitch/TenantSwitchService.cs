/*
 * Works out which tenants a user may enter and issues a token scoped to one of them. Accessible is
 * the rule all three public methods share: a tenant counts only while it is active, and only if it
 * is the user's home tenant or an access row links the user to it. SwitchTenantAsync checks that
 * rule first, then loads the user and asks the token service for the user's role names in the
 * target tenant before building the token.
 */
using Microsoft.EntityFrameworkCore;
using PribeVik.Application.Iam.Interfaces;
using PribeVik.Common.Models.Responses;
using PribeVik.Infrastructure.Identity;
using PribeVik.Infrastructure.Persistence;

namespace PribeVik.Application.Iam.Services.TenantSwitch;

public class TenantSwitchService(ApplicationDbContext db, JwtTokenService jwt) : ITenantSwitchService
{
    private Task<List<long>> Accessible(long userId) =>
        db.Tenants.Where(t => t.IsActive && (db.Users.Any(u => u.Id == userId && u.TenantId == t.Id)
            || db.UserTenantAccesses.Any(a => a.UserId == userId && a.TenantId == t.Id))).Select(t => t.Id).ToListAsync();

    public async Task<Response<List<long>>> GetAccessibleTenantsAsync(long userId) =>
        Response<List<long>>.Success(await Accessible(userId), "Accessible tenants retrieved successfully");

    public async Task<Response<bool>> CanSwitchTenantAsync(long userId, long tenantId)
    {
        var can = (await Accessible(userId)).Contains(tenantId);
        return Response<bool>.Success(can, can ? "Tenant switch allowed" : "Tenant switch not allowed");
    }

    public async Task<Response<string>> SwitchTenantAsync(long userId, long tenantId)
    {
        if (!(await Accessible(userId)).Contains(tenantId)) return Response<string>.Failure("You have no access to this tenant");
        // FirstAsync throws if no user row matches userId.
        var user = await db.Users.FirstAsync(u => u.Id == userId);
        return Response<string>.Success(jwt.CreateToken(user, tenantId, await jwt.RoleNamesAsync(userId, tenantId)).Token, "Tenant switched successfully");
    }
}
