/*
 * Serves authenticated create, read, list, update, delete and report-download endpoints for
 * dealers under api/esm/dealers, handing every operation to the injected dealer service. Create
 * and update bind form data rather than a JSON body, while list and report requests bind their
 * filters from the query string. Most actions return the service's Response envelope in a 200 OK
 * whatever its IsSuccess value. The report download is the only action that inspects the result,
 * turning it into a file or a 400.
 */
using PribeVik.Application.Esm.Services.Dealers.Dtos;
using PribeVik.Application.Esm.Interfaces;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using PribeVik.Common.Models.Responses;

namespace PribeVik.WebAPI.Controllers.Esm;

[Route("api/esm/dealers")]
[ApiController]
[Authorize]
public class DealerController(IDealerService dealerService) : BaseController<DealerController>
{
    private readonly IDealerService _dealerService = dealerService;

    [HttpPost]
    public async Task<ActionResult<Response<CreateDealerResDto>>> CreateDealer([FromForm] CreateDealerReqDto request)
    {
        var response = await _dealerService.CreateDealerAsync(request);
        return Ok(response);
    }

    [HttpGet("{id}")]
    public async Task<ActionResult<Response<GetDealerResDto>>> GetDealerById(long id)
    {
        var response = await _dealerService.GetDealerByIdAsync(id);
        return Ok(response);
    }

    [HttpGet]
    public async Task<ActionResult<Response<ResponseListDto<GetDealerListResDto>>>> GetDealers([FromQuery] GetDealerListReqDto request)
    {
        var response = await _dealerService.GetDealersAsync(request);
        return Ok(response);
    }

    [HttpGet("download-report")]
    public async Task<ActionResult> DownloadDealerReport([FromQuery] DealerReportRequestDto request)
    {
        var response = await _dealerService.DownloadDealerReportAsync(request);
        // A failed call, a null byte array and an empty one are all treated as no report, and the
        // whole Response goes back as the 400 body so its message still reaches the client.
        if (!response.IsSuccess || response.Result is null || response.Result.Length == 0)
        {
            return BadRequest(response);
        }

        // A missing Format defaults to pdf, and matching ignores surrounding spaces and case, so "
        // Excel " selects xlsx while any other value, such as "csv", falls back to PDF.
        var format = (request.Format ?? "pdf").Trim().ToLowerInvariant();
        var (contentType, extension) = format == "excel"
            ? ("application/vnd.openxmlformats-officedocument.spreadsheetml.sheet", "xlsx")
            : ("application/pdf", "pdf");
        // The name carries the UTC time to the second, so two downloads get the same name only
        // within the same second.
        var fileName = $"DealerReport_{DateTime.UtcNow:yyyyMMddHHmmss}.{extension}";
        return File(response.Result, contentType, fileName);
    }

    [HttpPut("{id}")]
    public async Task<ActionResult<Response<bool>>> UpdateDealer(long id, [FromForm] UpdateDealerReqDto request)
    {
        var response = await _dealerService.UpdateDealerAsync(id, request);
        return Ok(response);
    }

    [HttpDelete("{id}")]
    public async Task<ActionResult<Response<bool>>> DeleteDealer(long id)
    {
        var response = await _dealerService.DeleteDealerAsync(id);
        return Ok(response);
    }
}
