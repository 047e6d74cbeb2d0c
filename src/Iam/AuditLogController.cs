/*
 * Exposes the audit log through one authenticated GET endpoint. Query-string values bind into a
 * request DTO, and the service's response envelope comes back unchanged inside a 200 result.
 */
using PribeVik.Application.Iam.Interfaces;
using PribeVik.Application.Iam.Services.AuditLogs.Dto;
using PribeVik.Common.Models.Responses;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;

namespace PribeVik.WebAPI.Controllers.Iam;

[Route("api/iam/audit-log")]
[ApiController]
[Authorize]
public class AuditLogController : BaseController<AuditLogController>
{
    private readonly IAuditLogService _auditLogService;

    public AuditLogController(IAuditLogService auditLogService)
    {
        _auditLogService = auditLogService;
    }

    [HttpGet]
    public async Task<ActionResult<Response<ResponseListDto<GetAuditLogResponseDto>>>> GetAuditLogs([FromQuery] GetAuditLogRequestDto request)
    {
        var response = await _auditLogService.GetAuditLogsAsync(request);
        // The status is 200 whether or not the service succeeded, so callers must read the
        // envelope to detect failure.
        return Ok(response);
    }
}
