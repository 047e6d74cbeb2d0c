/*
 * Serves plot files over HTTP at api/esm/plot-files. It covers create, read, list, update and
 * delete, plus a lookup of files a customer can merge, a report download, and bulk reserve and
 * release by id list. Every action delegates to IPlotFileService. Only the report download
 * inspects the service result, mapping a failed or empty file to 400 and otherwise streaming it as
 * a PDF or xlsx attachment. All other actions return the service's Response in HTTP 200.
 */
using PribeVik.Application.Esm.Services.PlotFiles.Dtos;
using PribeVik.Application.Esm.Interfaces;
using PribeVik.Common.Models;
using PribeVik.Common.Models.Responses;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace PribeVik.WebAPI.Controllers.Esm;

[Route("api/esm/plot-files")]
[ApiController]
[Authorize]
public class PlotFileController : BaseController<PlotFileController>
{
    private readonly IPlotFileService _plotFileService;

    public PlotFileController(IPlotFileService plotFileService)
    {
        _plotFileService = plotFileService;
    }

    [HttpPost]
    public async Task<ActionResult<Response<CreatePlotFileResDto>>> CreatePlotFile(
        [FromBody] CreatePlotFileReqDto request)
    {
        var result = await _plotFileService.CreatePlotFileAsync(request);
        return Ok(result);
    }

    [HttpGet("{id}")]
    public async Task<ActionResult<Response<GetPlotFileResDto>>> GetPlotFileById(long id)
    {
        var result = await _plotFileService.GetPlotFileByIdAsync(id);
        return Ok(result);
    }

    [HttpGet]
    public async Task<ActionResult<Response<ResponseListDto<GetPlotFileListResDto>>>> GetPlotFiles(
        [FromQuery] GetPlotFileListReqDto request)
    {
        var result = await _plotFileService.GetPlotFilesAsync(request);
        return Ok(result);
    }

    /// <summary>
    /// Literal segments take precedence over the {id} template, so for-merge and download-report
    /// are never bound as ids. If the customerId query value is absent, it binds to 0 and no error
    /// is raised.
    /// </summary>
    [HttpGet("for-merge")]
    public async Task<ActionResult<Response<List<PlotFileForMergeResDto>>>> GetPlotFilesForMerge([FromQuery] long customerId)
    {
        var result = await _plotFileService.GetPlotFilesForMergeByCustomerAsync(customerId);
        return Ok(result);
    }

    [HttpGet("download-report")]
    public async Task<ActionResult> DownloadPlotFileReport(
        [FromQuery] PlotFileReportRequestDto request)
    {
        var fileResult = await _plotFileService.DownloadPlotFileReportAsync(request);
        // A failed result, a null array or an empty array all produce 400 with the full result
        // wrapper. The null check must come before Length.
        if (!fileResult.IsSuccess || fileResult.Result == null || fileResult.Result.Length == 0)
        {
            return BadRequest(fileResult);
        }

        // Only a format of "excel", in any case and with surrounding spaces, gives xlsx. A null or
        // any other value produces a PDF file name and content type.
        var format = (request.Format ?? "pdf").Trim().ToLowerInvariant();
        var (contentType, extension) = format == "excel"
            ? ("application/vnd.openxmlformats-officedocument.spreadsheetml.sheet", "xlsx")
            : ("application/pdf", "pdf");

        var fileName = $"PlotFileReport_{DateTime.UtcNow:yyyyMMddHHmmss}.{extension}";
        return File(fileResult.Result, contentType, fileName);
    }

    [HttpPut("{id}")]
    public async Task<ActionResult<Response<bool>>> UpdatePlotFile(
        long id,
        [FromBody] UpdatePlotFileReqDto request)
    {
        var result = await _plotFileService.UpdatePlotFileAsync(id, request);
        return Ok(result);
    }

    [HttpDelete("{id}")]
    public async Task<ActionResult<Response<bool>>> DeletePlotFile(long id)
    {
        var result = await _plotFileService.DeletePlotFileAsync(id);
        return Ok(result);
    }

    [HttpPost("reserve")]
    public async Task<ActionResult<Response<bool>>> ReservePlotFiles([FromBody] PlotFileIdsRequestDto request)
    {
        // A null body or a missing PlotFileIds list becomes an empty list, so the service never
        // receives null. The same guard appears in ReleasePlotFiles below.
        var result = await _plotFileService.ReservePlotFilesAsync(request?.PlotFileIds ?? new List<long>());
        return Ok(result);
    }

    [HttpPost("release")]
    public async Task<ActionResult<Response<bool>>> ReleasePlotFiles([FromBody] PlotFileIdsRequestDto request)
    {
        var result = await _plotFileService.ReleasePlotFilesAsync(request?.PlotFileIds ?? new List<long>());
        return Ok(result);
    }
}
