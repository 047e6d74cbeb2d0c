/*
 * Provides the HTTP surface for block streets at api/esm/block-streets, mapping POST, GET, PUT and
 * DELETE to matching calls on the injected block street service. Apart from framework binding, the
 * controller does no validation or mapping of its own; the service decides what each result holds.
 * All actions sit behind authentication.
 */
using PribeVik.Application.Esm.Interfaces;
using PribeVik.Application.Esm.Services.BlockStreets.Dtos;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;

namespace PribeVik.WebAPI.Controllers.Esm;

[Route("api/esm/block-streets")]
[ApiController]
[Authorize]
public class BlockStreetController(IBlockStreetService blockStreetService) : BaseController<BlockStreetController>
{
    private readonly IBlockStreetService _blockStreetService = blockStreetService;

    [HttpPost]
    public async Task<ActionResult<PribeVik.Common.Models.Responses.Response<CreateBlockStreetResDto>>> CreateBlockStreet([FromBody] CreateBlockStreetReqDto request)
    {
        var result = await _blockStreetService.CreateBlockStreetAsync(request);
        return Ok(result);
    }

    [HttpGet("{id}")]
    public async Task<ActionResult<PribeVik.Common.Models.Responses.Response<GetBlockStreetResDto>>> GetBlockStreetById(long id)
    {
        var result = await _blockStreetService.GetBlockStreetByIdAsync(id);
        // The id comes from the route segment and reaches the service unchanged; whatever the
        // service reports for an unknown id is still sent with status 200.
        return Ok(result);
    }

    [HttpGet]
    public async Task<ActionResult<PribeVik.Common.Models.Responses.Response<PribeVik.Common.Models.Responses.ResponseListDto<GetBlockStreetListResDto>>>> GetBlockStreets([FromQuery] GetBlockStreetListReqDto request)
    {
        // List filters bind from the query string into the request DTO, and the reply wraps a
        // ResponseListDto of list rows.
        var result = await _blockStreetService.GetBlockStreetsAsync(request);
        return Ok(result);
    }

    [HttpGet("download-report")]
    public async Task<ActionResult> DownloadBlockStreetReport([FromQuery] BlockStreetReportRequestDto request)
    {
        var response = await _blockStreetService.DownloadBlockStreetReportAsync(request);
        if (!response.IsSuccess || response.Result == null || response.Result.Length == 0)
            return BadRequest(response);

        // For example, Format "EXCEL " becomes excel and yields an xlsx attachment, while a
        // missing Format yields pdf.
        var format = (request.Format ?? "pdf").Trim().ToLowerInvariant();
        var (contentType, ext) = format == "excel"
            ? ("application/vnd.openxmlformats-officedocument.spreadsheetml.sheet", "xlsx")
            : ("application/pdf", "pdf");
        // The name is the prefix, a 14-digit UTC timestamp in yyyyMMddHHmmss form and the chosen
        // extension, so a spreadsheet download ends in .xlsx.
        var fileName = $"BlockStreetReport_{DateTime.UtcNow:yyyyMMddHHmmss}.{ext}";
        return File(response.Result, contentType, fileName);
    }

    [HttpPut("{id}")]
    public async Task<ActionResult<PribeVik.Common.Models.Responses.Response<bool>>> UpdateBlockStreet(long id, [FromBody] UpdateBlockStreetReqDto request)
    {
        var result = await _blockStreetService.UpdateBlockStreetAsync(id, request);
        return Ok(result);
    }

    [HttpDelete("{id}")]
    public async Task<ActionResult<PribeVik.Common.Models.Responses.Response<bool>>> DeleteBlockStreet(long id)
    {
        var result = await _blockStreetService.DeleteBlockStreetAsync(id);
        return Ok(result);
    }
}
