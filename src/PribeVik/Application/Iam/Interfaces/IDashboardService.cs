/*
 * Dashboard data: summary counts, the most recent users and audit entries up to a given count, and
 * users per role. Audit entries reuse the audit log DTO.
 */
using PribeVik.Application.Iam.Services.AuditLogs.Dto;
using PribeVik.Application.Iam.Services.Dashboard.Dto;
using PribeVik.Common.Models.Responses;

namespace PribeVik.Application.Iam.Interfaces;

public interface IDashboardService
{
    Task<Response<DashboardCountsDto>> GetDashboardCountsAsync();
    Task<Response<ResponseListDto<RecentUserDto>>> GetRecentUsersAsync(int count);
    Task<Response<ResponseListDto<GetAuditLogResponseDto>>> GetRecentAuditLogsAsync(int count);
    Task<Response<List<RoleUserSplitDto>>> GetRoleUserSplitAsync();
}
