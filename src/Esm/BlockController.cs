/*
 * Serves block records at api/esm/blocks: create, fetch one by id, list with query filters,
 * download a report, update and delete. Each action passes its request to the injected block
 * service. Only authenticated callers reach these actions. The ApiController attribute makes the
 * framework bind bodies and query strings and reject invalid models with a 400 before any action
 * runs.
 */
using PribeVik.Application.Esm.Interfaces;
using PribeVik.Application.Esm.Services.Blocks.Dtos;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;

namespace PribeVik.WebAPI.Controllers.Esm;

[Route("api/esm/blocks")]
[ApiController]
[Authorize]
public class BlockController(IBlockService blockService) : BaseController<BlockController>
{
    private readonly IBlockService _blockService = blockService;

    [HttpPost]
    public async Task<ActionResult<PribeVik.Common.Models.Responses.Response<CreateBlockResDto>>> CreateBlock([FromBody] CreateBlockReqDto request)
    {
        var result = await _blockService.CreateBlockAsync(request);
        // Returns 200 whatever the service reports; success or failure is carried inside the
        // Response body.
        return Ok(result);
    }

    [HttpGet("{id}")]
    public async Task<ActionResult<PribeVik.Common.Models.Responses.Response<GetBlockResDto>>> GetBlockById(long id)
    {
        var result = await _blockService.GetBlockByIdAsync(id);
        return Ok(result);
    }

    [HttpGet]
    public async Task<ActionResult<PribeVik.Common.Models.Responses.Response<PribeVik.Common.Models.Responses.ResponseListDto<GetBlockListResDto>>>> GetBlocks([FromQuery] GetBlockListReqDto request)
    {
        var result = await _blockService.GetBlocksAsync(request);
        return Ok(result);
    }

    [HttpGet("download-report")]
    public async Task<ActionResult> DownloadBlockReport([FromQuery] BlockReportRequestDto request)
    {
        var response = await _blockService.DownloadBlockReportAsync(request);
        // These checks send both a failed call and an empty or null byte array to a 400 that has
        // the service response as its body.
        if (!response.IsSuccess || response.Result == null || response.Result.Length == 0)
            return BadRequest(response);

        var format = (request.Format ?? "pdf").Trim().ToLowerInvariant();
        // Only the normalised text excel selects the spreadsheet MIME type and the xlsx extension;
        // null, pdf or anything else falls to PDF.
        var (contentType, ext) = format == "excel"
            ? ("application/vnd.openxmlformats-officedocument.spreadsheetml.sheet", "xlsx")
            : ("application/pdf", "pdf");
        var fileName = $"BlockReport_{DateTime.UtcNow:yyyyMMddHHmmss}.{ext}";
        return File(response.Result, contentType, fileName);
    }

    [HttpPut("{id}")]
    public async Task<ActionResult<PribeVik.Common.Models.Responses.Response<bool>>> UpdateBlock(long id, [FromBody] UpdateBlockReqDto request)
    {
        var result = await _blockService.UpdateBlockAsync(id, request);
        return Ok(result);
    }

    [HttpDelete("{id}")]
    public async Task<ActionResult<PribeVik.Common.Models.Responses.Response<bool>>> DeleteBlock(long id)
    {
        var result = await _blockService.DeleteBlockAsync(id);
        return Ok(result);
    }
}
