/*
 * Serves dashboard data to authenticated callers, and most GET routes hand off to a single
 * dashboard service call and wrap its envelope in a 200 result. The root route calls the counts
 * service again and reshapes the result into an anonymous object. The overview route returns fixed
 * text and never touches the service.
 */
using PribeVik.Application.Iam.Interfaces;
using PribeVik.Application.Iam.Services.AuditLogs.Dto;
using PribeVik.Application.Iam.Services.Dashboard.Dto;
using PribeVik.Common.Models.Responses;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;

namespace PribeVik.WebAPI.Controllers.Iam;

[Route("api/iam/dashboard")]
[ApiController]
[Authorize]
public class DashboardController : BaseController<DashboardController>
{
    private readonly IDashboardService _dashboardService;

    public DashboardController(IDashboardService dashboardService)
    {
        _dashboardService = dashboardService;
    }

    [HttpGet("counts")]
    public async Task<ActionResult<Response<DashboardCountsDto>>> GetDashboardCounts()
    {
        var response = await _dashboardService.GetDashboardCountsAsync();
        return Ok(response);
    }

    [HttpGet("recent-users")]
    public async Task<ActionResult<Response<ResponseListDto<RecentUserDto>>>> GetRecentUsers([FromQuery] int count = 10)
    {
        var response = await _dashboardService.GetRecentUsersAsync(count);
        return Ok(response);
    }

    [HttpGet("audit-logs")]
    public async Task<ActionResult<Response<ResponseListDto<GetAuditLogResponseDto>>>> GetRecentAuditLogs([FromQuery] int count = 10)
    {
        var response = await _dashboardService.GetRecentAuditLogsAsync(count);
        return Ok(response);
    }

    [HttpGet("role-users-split")]
    public async Task<ActionResult<Response<List<RoleUserSplitDto>>>> GetRoleUserSplit()
    {
        var response = await _dashboardService.GetRoleUserSplitAsync();
        return Ok(response);
    }

    [HttpGet]
    public async Task<ActionResult<Response<object>>> GetDashboardStats()
    {
        var countsResponse = await _dashboardService.GetDashboardCountsAsync();

        // A failed call and a successful call with no result are treated alike: both become a
        // failure envelope carrying the service's message, still under a 200 status.
        if (!countsResponse.IsSuccess || countsResponse.Result == null)
        {
            return Ok(new Response<object>
            {
                IsSuccess = false,
                Message = countsResponse.Message,
                Result = null
            });
        }

        // The anonymous object sets its JSON property names here, so renaming a member changes the
        // response shape. recentUsers is always an empty list on this route; the recent-users
        // route is the one that returns data.
        var result = new
        {
            totalUsers = countsResponse.Result.TotalUsers,
            activeUsers = countsResponse.Result.ActiveUsers,
            inactiveUsers = countsResponse.Result.InactiveUsers,
            totalRoles = countsResponse.Result.TotalRoles,
            recentUsers = new List<object>(),
            lastUpdated = countsResponse.Result.LastUpdated
        };

        return Ok(new Response<object>
        {
            IsSuccess = true,
            Message = "IAM dashboard statistics retrieved successfully",
            Result = result
        });
    }

    [HttpGet("overview")]
    public ActionResult<Response<object>> GetOverview()
    {
        var result = new
        {
            Title = "IAM (User Management) Overview",
            Description = "Manage users, roles, permissions, and authentication"
        };

        var response = new Response<object> { Result = result, Message = "Overview retrieved successfully", IsSuccess = true };

        return Ok(response);
    }
}
