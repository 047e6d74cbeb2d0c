/*
 * Handles bookings at api/esm/bookings: create, read, list, update and delete, plus two file
 * downloads, a report over many bookings and a detail form for one booking. Each action forwards
 * to the injected booking service and shapes only the HTTP reply. For the downloads it also picks
 * the content type and file name from the requested format. Every action requires an authenticated
 * user.
 */
using PribeVik.Application.Esm.Interfaces;
using PribeVik.Application.Esm.Services.Bookings.Dtos;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;

namespace PribeVik.WebAPI.Controllers.Esm;

[Route("api/esm/bookings")]
[ApiController]
[Authorize]
public class BookingController(IBookingService bookingService) : BaseController<BookingController>
{
    private readonly IBookingService _bookingService = bookingService;

    [HttpPost]
    public async Task<ActionResult<PribeVik.Common.Models.Responses.Response<CreateBookingResDto>>> CreateBooking([FromBody] CreateBookingReqDto request)
    {
        var result = await _bookingService.CreateBookingAsync(request);
        // Returned with status 200 regardless of the outcome held in the Response.
        return Ok(result);
    }

    [HttpGet("{id}")]
    public async Task<ActionResult<PribeVik.Common.Models.Responses.Response<GetBookingResDto>>> GetBookingById(long id)
    {
        var result = await _bookingService.GetBookingByIdAsync(id);
        return Ok(result);
    }

    [HttpGet]
    public async Task<ActionResult<PribeVik.Common.Models.Responses.Response<PribeVik.Common.Models.Responses.ResponseListDto<GetBookingListResDto>>>> GetBookings([FromQuery] GetBookingListReqDto request)
    {
        var result = await _bookingService.GetBookingsAsync(request);
        return Ok(result);
    }

    [HttpGet("download-report")]
    public async Task<ActionResult> DownloadBookingReport([FromQuery] BookingReportRequestDto request)
    {
        var response = await _bookingService.DownloadBookingReportAsync(request);
        // A failed call, or a missing or empty file, produces a 400 with the service response as
        // its body.
        if (!response.IsSuccess || response.Result == null || response.Result.Length == 0)
            return BadRequest(response);

        var format = (request.Format ?? "pdf").Trim().ToLowerInvariant();
        var (contentType, ext) = format == "excel"
            ? ("application/vnd.openxmlformats-officedocument.spreadsheetml.sheet", "xlsx")
            : ("application/pdf", "pdf");
        var fileName = $"BookingReport_{DateTime.UtcNow:yyyyMMddHHmmss}.{ext}";
        return File(response.Result, contentType, fileName);
    }

    [HttpGet("{id}/download-form")]
    public async Task<ActionResult> DownloadBookingDetailForm(long id, [FromQuery] string format = "pdf")
    {
        // The raw format, defaulted to pdf only when null, goes to the service untrimmed; the
        // trimmed, lowercased copy below is used only to choose the content type.
        var response = await _bookingService.DownloadBookingDetailFormAsync(id, format ?? "pdf");
        // Unlike the report download, an unsuccessful response maps to 404, and only a successful
        // but empty result maps to 400.
        if (!response.IsSuccess)
            return NotFound(response);
        if (response.Result == null || response.Result.Length == 0)
            return BadRequest(response);

        var fmt = (format ?? "pdf").Trim().ToLowerInvariant();
        var (contentType, ext) = fmt == "excel"
            ? ("application/vnd.openxmlformats-officedocument.spreadsheetml.sheet", "xlsx")
            : ("application/pdf", "pdf");
        // The name holds the booking id and a UTC day stamp, so repeat downloads of one booking on
        // the same day share a name.
        var fileName = $"BookingDetailForm_{id}_{DateTime.UtcNow:yyyyMMdd}.{ext}";
        return File(response.Result, contentType, fileName);
    }

    [HttpPut("{id}")]
    public async Task<ActionResult<PribeVik.Common.Models.Responses.Response<bool>>> UpdateBooking(long id, [FromBody] UpdateBookingReqDto request)
    {
        var result = await _bookingService.UpdateBookingAsync(id, request);
        return Ok(result);
    }

    [HttpDelete("{id}")]
    public async Task<ActionResult<PribeVik.Common.Models.Responses.Response<bool>>> DeleteBooking(long id)
    {
        var result = await _bookingService.DeleteBookingAsync(id);
        return Ok(result);
    }
}
