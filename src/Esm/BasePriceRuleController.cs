/*
 * Exposes base price rules over HTTP under api/esm/base-price-rules, with create, read by id,
 * filtered list, report download, update and delete. Each action hands its input to the injected
 * rule service and returns that service's result. The controller keeps no state of its own beyond
 * that service reference. Every action needs an authenticated caller, because the class-level
 * Authorize attribute covers all of them.
 */
using PribeVik.Application.Esm.Interfaces;
using PribeVik.Application.Esm.Services.BasePriceRules.Dtos;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;

namespace PribeVik.WebAPI.Controllers.Esm;

[Route("api/esm/base-price-rules")]
[ApiController]
[Authorize]
public class BasePriceRuleController(IBasePriceRuleService basePriceRuleService) : BaseController<BasePriceRuleController>
{
    /// <summary>
    /// Set once from the primary-constructor parameter and shared by all actions; how long the
    /// service lives is decided by its dependency-injection registration.
    /// </summary>
    private readonly IBasePriceRuleService _basePriceRuleService = basePriceRuleService;

    [HttpPost]
    public async Task<ActionResult<PribeVik.Common.Models.Responses.Response<CreateBasePriceRuleResDto>>> CreateBasePriceRule([FromBody] CreateBasePriceRuleReqDto request)
    {
        var result = await _basePriceRuleService.CreateBasePriceRuleAsync(request);
        // The service response goes back inside a 200 reply as it is, so a failure flag within it
        // does not become an error status here.
        return Ok(result);
    }

    [HttpGet("{id}")]
    public async Task<ActionResult<PribeVik.Common.Models.Responses.Response<GetBasePriceRuleResDto>>> GetBasePriceRuleById(long id)
    {
        var result = await _basePriceRuleService.GetBasePriceRuleByIdAsync(id);
        return Ok(result);
    }

    [HttpGet]
    public async Task<ActionResult<PribeVik.Common.Models.Responses.Response<PribeVik.Common.Models.Responses.ResponseListDto<GetBasePriceRuleListResDto>>>> GetBasePriceRules([FromQuery] GetBasePriceRuleListReqDto request)
    {
        var result = await _basePriceRuleService.GetBasePriceRulesAsync(request);
        return Ok(result);
    }

    [HttpGet("download-report")]
    public async Task<ActionResult> DownloadBasePriceRuleReport([FromQuery] BasePriceRuleReportRequestDto request)
    {
        var response = await _basePriceRuleService.DownloadBasePriceRuleReportAsync(request);
        // A failed call, a null array and a zero-length array all give a 400 carrying the service
        // response, so an empty file is never sent.
        if (!response.IsSuccess || response.Result == null || response.Result.Length == 0)
            return BadRequest(response);

        // A null format falls back to pdf, and trimming plus lowercasing make " Excel " match
        // excel; any other value, such as csv, is labelled as PDF.
        var format = (request.Format ?? "pdf").Trim().ToLowerInvariant();
        var (contentType, ext) = format == "excel"
            ? ("application/vnd.openxmlformats-officedocument.spreadsheetml.sheet", "xlsx")
            : ("application/pdf", "pdf");
        // The UTC stamp runs from year to second, so two downloads in the same second get the same
        // name.
        var fileName = $"BasePriceRuleReport_{DateTime.UtcNow:yyyyMMddHHmmss}.{ext}";
        return File(response.Result, contentType, fileName);
    }

    [HttpPut("{id}")]
    public async Task<ActionResult<PribeVik.Common.Models.Responses.Response<bool>>> UpdateBasePriceRule(long id, [FromBody] UpdateBasePriceRuleReqDto request)
    {
        var result = await _basePriceRuleService.UpdateBasePriceRuleAsync(id, request);
        return Ok(result);
    }

    [HttpDelete("{id}")]
    public async Task<ActionResult<PribeVik.Common.Models.Responses.Response<bool>>> DeleteBasePriceRule(long id)
    {
        var result = await _basePriceRuleService.DeleteBasePriceRuleAsync(id);
        return Ok(result);
    }
}
