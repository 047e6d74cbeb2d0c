/*
 * Builds the dashboard data: user counts, newest users, newest audit entries and the number of
 * users per role. Each method queries the context directly and wraps its result in a successful
 * Response with a fixed message.
 */
using Mapster;
using Microsoft.EntityFrameworkCore;
using PribeVik.Application.Iam.Interfaces;
using PribeVik.Application.Iam.Services.AuditLogs.Dto;
using PribeVik.Application.Iam.Services.Dashboard.Dto;
using PribeVik.Common.Models;
using PribeVik.Common.Models.Responses;
using PribeVik.Infrastructure.Persistence;

namespace PribeVik.Application.Iam.Services.Dashboard;

public class DashboardService(ApplicationDbContext db, ICurrentUserService currentUser) : IDashboardService
{
    /// <summary>
    /// Users limited to the current user's tenant. The counts and the recent-users list are built
    /// on this query.
    /// </summary>
    private IQueryable<Domain.Iam.User> Users => db.Users.Where(u => u.TenantId == currentUser.TenantId);

    public async Task<Response<DashboardCountsDto>> GetDashboardCountsAsync()
    {
        // These are two separate count queries. Inactive users are total minus active, so 10 users
        // with 7 active gives 3 inactive.
        var total = await Users.CountAsync();
        var active = await Users.CountAsync(u => u.IsActive);
        return Response<DashboardCountsDto>.Success(new DashboardCountsDto
        {
            TotalUsers = total, ActiveUsers = active, InactiveUsers = total - active, TotalRoles = await db.Roles.CountAsync(), LastUpdated = DateTime.UtcNow
        }, "Dashboard counts retrieved successfully");
    }

    /// <summary>
    /// Newest first by Id. The count becomes PageSize of a fresh PagedRequestDto, so only the first
    /// page of that size is returned.
    /// </summary>
    public async Task<Response<ResponseListDto<RecentUserDto>>> GetRecentUsersAsync(int count) =>
        Response<ResponseListDto<RecentUserDto>>.Success(await Users.OrderByDescending(u => u.Id)
            .Select(u => new RecentUserDto { Id = u.Id, FullName = u.FirstName + " " + u.LastName, Email = u.Email, CreatedAt = u.CreatedAt })
            .ToPagedListAsync(new PagedRequestDto { PageSize = count }), "Recent users retrieved successfully");

    public async Task<Response<ResponseListDto<GetAuditLogResponseDto>>> GetRecentAuditLogsAsync(int count) =>
        Response<ResponseListDto<GetAuditLogResponseDto>>.Success(await db.AuditLogs.OrderByDescending(a => a.Id).ProjectToType<GetAuditLogResponseDto>()
            .ToPagedListAsync(new PagedRequestDto { PageSize = count }), "Recent audit logs retrieved successfully");

    /// <summary>
    /// Roles in name order. UserCount comes from each role's UserRoles collection, counted in the
    /// query.
    /// </summary>
    public async Task<Response<List<RoleUserSplitDto>>> GetRoleUserSplitAsync() =>
        Response<List<RoleUserSplitDto>>.Success(await db.Roles.OrderBy(r => r.Name)
            .Select(r => new RoleUserSplitDto { RoleId = r.Id, RoleName = r.Name, UserCount = r.UserRoles.Count }).ToListAsync(), "Role user split retrieved successfully");
}
