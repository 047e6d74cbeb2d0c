/*
 * Lists audit log entries through CrudService's shared paging. The entries are narrowed by
 * whichever optional filters the request fills in.
 */
using PribeVik.Application.Common.Services;
using PribeVik.Application.Iam.Interfaces;
using PribeVik.Application.Iam.Services.AuditLogs.Dto;
using PribeVik.Common.Models.Responses;
using PribeVik.Domain.Iam;
using PribeVik.Infrastructure.Persistence;

namespace PribeVik.Application.Iam.Services.AuditLogs;

public class AuditLogService(ApplicationDbContext db) : CrudService<AuditLog>(db, "Audit log"), IAuditLogService
{
    /// <summary>
    /// A filter is skipped when its value is null or empty. Keyword matches any substring of
    /// EntityName, while EntityName and Action need exact matches. FromDate and ToDate are both
    /// inclusive, so a range from 1 Jan to 31 Jan keeps entries stamped exactly at either bound.
    /// </summary>
    public Task<Response<ResponseListDto<GetAuditLogResponseDto>>> GetAuditLogsAsync(GetAuditLogRequestDto r) =>
        GetListAsync<GetAuditLogResponseDto>(Set.Where(a =>
            (string.IsNullOrEmpty(r.Keyword) || a.EntityName.Contains(r.Keyword)) &&
            (string.IsNullOrEmpty(r.EntityName) || a.EntityName == r.EntityName) &&
            (string.IsNullOrEmpty(r.Action) || a.Action == r.Action) &&
            (r.UserId == null || a.UserId == r.UserId) &&
            (r.FromDate == null || a.Timestamp >= r.FromDate) &&
            (r.ToDate == null || a.Timestamp <= r.ToDate)), r);
}
