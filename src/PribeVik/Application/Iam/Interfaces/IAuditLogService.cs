/*
 * Contract for reading audit log entries as a paged list driven by a request DTO.
 */
using PribeVik.Application.Iam.Services.AuditLogs.Dto;
using PribeVik.Common.Models.Responses;

namespace PribeVik.Application.Iam.Interfaces;

public interface IAuditLogService
{
    Task<Response<ResponseListDto<GetAuditLogResponseDto>>> GetAuditLogsAsync(GetAuditLogRequestDto request);
}
