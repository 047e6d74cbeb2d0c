/*
 * Serves map records over HTTP at api/esm/maps. Each action passes its bound input to IMapService
 * and wraps the service's Response in HTTP 200, so callers must read success or failure from the
 * body. The report download is the only action that checks the result: a failed or empty file
 * becomes HTTP 400, and otherwise the bytes are sent as a PDF or Excel attachment.
 */
using PribeVik.Application.Esm.Services.Maps.Dtos;
using PribeVik.Application.Esm.Interfaces;
using PribeVik.Common.Models;
using PribeVik.Common.Models.Responses;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using System.Threading.Tasks;

namespace PribeVik.WebAPI.Controllers.Esm;

[Route("api/esm/maps")]
[ApiController]
[Authorize]
public class MapController : BaseController<MapController>
{
    private readonly IMapService _mapService;

    public MapController(IMapService mapService)
    {
        _mapService = mapService;
    }

    [HttpPost]
    public async Task<ActionResult<Response<CreateMapResDto>>> CreateMap(
        [FromBody] CreateMapReqDto request)
    {
        var result = await _mapService.CreateMapAsync(request);
        return Ok(result);
    }

    [HttpGet("{id}")]
    public async Task<ActionResult<Response<GetMapResDto>>> GetMapById(long id)
    {
        var result = await _mapService.GetMapByIdAsync(id);
        return Ok(result);
    }

    [HttpGet]
    public async Task<ActionResult<Response<ResponseListDto<GetMapListResDto>>>> GetMaps(
        [FromQuery] GetMapListReqDto request)
    {
        var result = await _mapService.GetMapsAsync(request);
        return Ok(result);
    }

    [HttpGet("download-report")]
    public async Task<ActionResult> DownloadMapReport(
        [FromQuery] MapReportRequestDto request)
    {
        var fileResult = await _mapService.DownloadMapReportAsync(request);
        // The checks short-circuit in this order, so Length is never read on a null array. The 400
        // body is the whole result wrapper, including its error details.
        if (!fileResult.IsSuccess || fileResult.Result == null || fileResult.Result.Length == 0)
        {
            return BadRequest(fileResult);
        }

        // A null format defaults to pdf. " Excel " normalizes to excel and gives xlsx, while any
        // other value, such as csv, falls back to PDF.
        var format = (request.Format ?? "pdf").Trim().ToLowerInvariant();
        var (contentType, extension) = format == "excel"
            ? ("application/vnd.openxmlformats-officedocument.spreadsheetml.sheet", "xlsx")
            : ("application/pdf", "pdf");

        // The name ends in a 14-digit UTC timestamp, so two downloads in the same second get the
        // same name.
        var fileName = $"MapReport_{DateTime.UtcNow:yyyyMMddHHmmss}.{extension}";
        return File(fileResult.Result, contentType, fileName);
    }

    [HttpPut("{id}")]
    public async Task<ActionResult<Response<bool>>> UpdateMap(
        long id,
        [FromBody] UpdateMapReqDto request)
    {
        var result = await _mapService.UpdateMapAsync(id, request);
        return Ok(result);
    }

    [HttpDelete("{id}")]
    public async Task<ActionResult<Response<bool>>> DeleteMap(long id)
    {
        var result = await _mapService.DeleteMapAsync(id);
        return Ok(result);
    }
}
