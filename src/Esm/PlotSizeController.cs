/*
 * Serves create, read, list, update and delete endpoints for plot sizes under api/esm/plot-sizes,
 * plus a report download, all delegating to IPlotSizeService. Those five actions return the
 * service Response inside 200 OK. The download action turns a byte-array Response into a file. A
 * failed or empty result becomes 400 with the Response as the body; otherwise the bytes are sent
 * with a content type and file name chosen from the request's Format.
 */
using PribeVik.Application.Esm.Interfaces;
using PribeVik.Application.Esm.Services.PlotSizes.Dtos;
using PribeVik.Common.Models.Responses;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;

namespace PribeVik.WebAPI.Controllers.Esm;

/// <summary>
/// ESM plot size controller
/// </summary>
[Route("api/esm/plot-sizes")]
[ApiController]
[Authorize]
public class PlotSizeController : BaseController<PlotSizeController>
{
    private readonly IPlotSizeService _plotSizeService;

    public PlotSizeController(IPlotSizeService plotSizeService)
    {
        _plotSizeService = plotSizeService;
    }

    /// <summary>
    /// Create plot size
    /// </summary>
    [HttpPost]
    public async Task<ActionResult<Response<CreatePlotSizeResDto>>> CreatePlotSize([FromBody] CreatePlotSizeReqDto request)
    {
        Response<CreatePlotSizeResDto> response = await _plotSizeService.CreatePlotSizeAsync(request);
        return Ok(response);
    }

    /// <summary>
    /// Get plot size by id
    /// </summary>
    [HttpGet("{id}")]
    public async Task<ActionResult<Response<GetPlotSizeResDto>>> GetPlotSizeById(long id)
    {
        Response<GetPlotSizeResDto> response = await _plotSizeService.GetPlotSizeByIdAsync(id);
        return Ok(response);
    }

    /// <summary>
    /// Get plot sizes list
    /// </summary>
    [HttpGet]
    public async Task<ActionResult<Response<ResponseListDto<GetPlotSizeListResDto>>>> GetPlotSizes([FromQuery] GetPlotSizeListReqDto request)
    {
        Response<ResponseListDto<GetPlotSizeListResDto>> response = await _plotSizeService.GetPlotSizesAsync(request);
        return Ok(response);
    }

    /// <summary>
    /// Download plot size report
    /// </summary>
    [HttpGet("download-report")]
    public async Task<ActionResult> DownloadPlotSizeReport([FromQuery] PlotSizeReportRequestDto request)
    {
        Response<byte[]> response = await _plotSizeService.DownloadPlotSizeReportAsync(request);
        // Three cases fall back to 400: the service reports failure, returns null, or returns zero
        // bytes. Only a non-empty array is sent as a file.
        if (!response.IsSuccess || response.Result == null || response.Result.Length == 0)
        {
            return BadRequest(response);
        }

        // Format is normalised before matching: null becomes pdf, and surrounding whitespace and
        // case are dropped. So " Excel " becomes "excel" and yields xlsx, while any other value,
        // such as "csv", is labelled as PDF.
        string format = (request.Format ?? "pdf").Trim().ToLowerInvariant();
        (string contentType, string extension) = format == "excel"
            ? ("application/vnd.openxmlformats-officedocument.spreadsheetml.sheet", "xlsx")
            : ("application/pdf", "pdf");

        // The UTC timestamp has second resolution, so two downloads within the same second receive
        // identical names.
        string fileName = $"PlotSizeReport_{DateTime.UtcNow:yyyyMMddHHmmss}.{extension}";
        return File(response.Result, contentType, fileName);
    }

    /// <summary>
    /// Update plot size
    /// </summary>
    [HttpPut("{id}")]
    public async Task<ActionResult<Response<bool>>> UpdatePlotSize(long id, [FromBody] UpdatePlotSizeReqDto request)
    {
        Response<bool> response = await _plotSizeService.UpdatePlotSizeAsync(id, request);
        return Ok(response);
    }

    /// <summary>
    /// Delete plot size
    /// </summary>
    [HttpDelete("{id}")]
    public async Task<ActionResult<Response<bool>>> DeletePlotSize(long id)
    {
        Response<bool> response = await _plotSizeService.DeletePlotSizeAsync(id);
        return Ok(response);
    }
}
