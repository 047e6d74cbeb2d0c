/*
 * Exposes plot-file booking requests at api/esm/plot-file-booking-requests. Callers can create a
 * request, fetch it, list requests and then approve or reject one by id. Each action delegates to
 * IPlotFileBookingRequestService and returns its Response in HTTP 200. Any state rules for
 * approving or rejecting belong to that service.
 */
using PribeVik.Application.Esm.Interfaces;
using PribeVik.Application.Esm.Services.Bookings.Dtos;
using PribeVik.Application.Esm.Services.PlotFileBookingRequests.Dtos;
using PribeVik.Common.Models;
using PribeVik.Common.Models.Responses;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;

namespace PribeVik.WebAPI.Controllers.Esm;

[Route("api/esm/plot-file-booking-requests")]
[ApiController]
[Authorize]
public class PlotFileBookingRequestController : BaseController<PlotFileBookingRequestController>
{
    private readonly IPlotFileBookingRequestService _service;

    public PlotFileBookingRequestController(IPlotFileBookingRequestService service)
    {
        _service = service;
    }

    [HttpPost]
    public async Task<ActionResult<Response<CreatePlotFileBookingRequestResDto>>> Create([FromBody] CreateBookingReqDto request)
    {
        // The input is the booking create DTO from the Bookings namespace, while the result
        // describes the created plot-file booking request.
        var result = await _service.CreateAsync(request);
        return Ok(result);
    }

    [HttpGet("{id}")]
    public async Task<ActionResult<Response<GetPlotFileBookingRequestResDto>>> GetById(long id)
    {
        var result = await _service.GetByIdAsync(id);
        return Ok(result);
    }

    [HttpGet]
    public async Task<ActionResult<Response<ResponseListDto<GetPlotFileBookingRequestListResDto>>>> GetList([FromQuery] GetPlotFileBookingRequestListReqDto request)
    {
        var result = await _service.GetListAsync(request);
        return Ok(result);
    }

    [HttpPost("{id}/approve")]
    public async Task<ActionResult<Response<bool>>> Approve(long id, [FromBody] ApprovePlotFileBookingRequestDto request)
    {
        // Approve and reject are POST actions on sub-paths of a single request. Each one sends the
        // route id together with its own body DTO to the service.
        var result = await _service.ApproveAsync(id, request);
        return Ok(result);
    }

    [HttpPost("{id}/reject")]
    public async Task<ActionResult<Response<bool>>> Reject(long id, [FromBody] RejectPlotFileBookingRequestDto request)
    {
        var result = await _service.RejectAsync(id, request);
        return Ok(result);
    }
}
