/*
 * Handles premium rules under api/esm/premium-rules. Create, fetch by id, filtered list, update
 * and delete pass their inputs to IPremiumRuleService and answer 200 OK with its Response, so
 * callers read success from the body. The download-report action is the exception: it checks the
 * service's byte-array Response, returns 400 when that Response carries nothing usable, and
 * otherwise sends a PDF or XLSX file. Every action requires an authenticated user through the
 * class-level [Authorize].
 */
using PribeVik.Application.Esm.Interfaces;
using PribeVik.Application.Esm.Services.PremiumRules.Dtos;
using PribeVik.Common.Models.Responses;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;

namespace PribeVik.WebAPI.Controllers.Esm;

/// <summary>
/// ESM premium rule controller
/// </summary>
[Route("api/esm/premium-rules")]
[ApiController]
[Authorize]
public class PremiumRuleController : BaseController<PremiumRuleController>
{
    private readonly IPremiumRuleService _premiumRuleService;

    public PremiumRuleController(IPremiumRuleService premiumRuleService)
    {
        _premiumRuleService = premiumRuleService;
    }

    /// <summary>
    /// Create premium rule
    /// </summary>
    [HttpPost]
    public async Task<ActionResult<Response<CreatePremiumRuleResDto>>> CreatePremiumRule([FromBody] CreatePremiumRuleReqDto request)
    {
        Response<CreatePremiumRuleResDto> response = await _premiumRuleService.CreatePremiumRuleAsync(request);
        return Ok(response);
    }

    /// <summary>
    /// Get premium rule by id
    /// </summary>
    [HttpGet("{id}")]
    public async Task<ActionResult<Response<GetPremiumRuleResDto>>> GetPremiumRuleById(long id)
    {
        // A non-numeric id fails binding to long and, under [ApiController], is rejected with 400
        // before this call is made.
        Response<GetPremiumRuleResDto> response = await _premiumRuleService.GetPremiumRuleByIdAsync(id);
        return Ok(response);
    }

    /// <summary>
    /// Get premium rules list
    /// </summary>
    [HttpGet]
    public async Task<ActionResult<Response<ResponseListDto<GetPremiumRuleListResDto>>>> GetPremiumRules([FromQuery] GetPremiumRuleListReqDto request)
    {
        Response<ResponseListDto<GetPremiumRuleListResDto>> response = await _premiumRuleService.GetPremiumRulesAsync(request);
        return Ok(response);
    }

    /// <summary>
    /// Download premium rule report
    /// </summary>
    [HttpGet("download-report")]
    public async Task<ActionResult> DownloadPremiumRuleReport([FromQuery] PremiumRuleReportRequestDto request)
    {
        Response<byte[]> response = await _premiumRuleService.DownloadPremiumRuleReportAsync(request);
        // The null and length checks guard the File call below so that it receives actual content.
        // A successful but empty report is still answered as a bad request.
        if (!response.IsSuccess || response.Result == null || response.Result.Length == 0)
        {
            return BadRequest(response);
        }

        // Only the exact word excel, after trimming and lower-casing, selects the spreadsheet
        // type. A missing Format defaults to pdf, and a value such as "xlsx" is also labelled as
        // PDF.
        string format = (request.Format ?? "pdf").Trim().ToLowerInvariant();
        (string contentType, string extension) = format == "excel"
            ? ("application/vnd.openxmlformats-officedocument.spreadsheetml.sheet", "xlsx")
            : ("application/pdf", "pdf");

        // The file name is PremiumRuleReport_ followed by a 14-digit yyyyMMddHHmmss UTC timestamp
        // and the chosen extension.
        string fileName = $"PremiumRuleReport_{DateTime.UtcNow:yyyyMMddHHmmss}.{extension}";
        return File(response.Result, contentType, fileName);
    }

    /// <summary>
    /// Update premium rule
    /// </summary>
    [HttpPut("{id}")]
    public async Task<ActionResult<Response<bool>>> UpdatePremiumRule(long id, [FromBody] UpdatePremiumRuleReqDto request)
    {
        Response<bool> response = await _premiumRuleService.UpdatePremiumRuleAsync(id, request);
        return Ok(response);
    }

    /// <summary>
    /// Delete premium rule
    /// </summary>
    [HttpDelete("{id}")]
    public async Task<ActionResult<Response<bool>>> DeletePremiumRule(long id)
    {
        Response<bool> response = await _premiumRuleService.DeletePremiumRuleAsync(id);
        return Ok(response);
    }
}
