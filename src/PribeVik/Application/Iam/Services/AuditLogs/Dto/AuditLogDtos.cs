/*
 * Filter and row shapes for the audit-log listing. The request extends PagedRequestDto with
 * optional entity, action, user and date-range filters.
 */
using PribeVik.Common.Models;

namespace PribeVik.Application.Iam.Services.AuditLogs.Dto;

public class GetAuditLogRequestDto : PagedRequestDto
{
    public string EntityName { get; set; }
    public string Action { get; set; }
    public long? UserId { get; set; }
    public DateTime? FromDate { get; set; }
    public DateTime? ToDate { get; set; }
}

public class GetAuditLogResponseDto
{
    public long Id { get; set; }
    public string EntityName { get; set; }
    public long EntityId { get; set; }
    public string Action { get; set; }
    public string Changes { get; set; }
    /// <summary>
    /// Nullable, so a log entry can have no associated user.
    /// </summary>
    public long? UserId { get; set; }
    public DateTime Timestamp { get; set; }
}
