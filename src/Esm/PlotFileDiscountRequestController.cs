/*
 * Exposes discount requests on plot files as an authenticated REST resource, with actions to
 * create one, fetch one by id, list them with query filters, and approve or reject one by id. Each
 * action passes its bound input straight to the injected service and returns whatever Response the
 * service builds inside a 200 OK. Whether the business operation succeeded is therefore carried
 * only inside that envelope, never in the HTTP status code.
 */
using PribeVik.Application.Esm.Interfaces;
using PribeVik.Application.Esm.Services.PlotFileDiscountRequests.Dtos;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;

namespace PribeVik.WebAPI.Controllers.Esm;

[Route("api/esm/plot-file-discount-requests")]
[ApiController]
[Authorize] 
public class PlotFileDiscountRequestController : BaseController<PlotFileDiscountRequestController>
{
    /// <summary>
    /// The DI container injects this service for each controller instance, and every action in this
    /// controller goes through it.
    /// </summary>
    private readonly IPlotFileDiscountRequestService _service;

    public PlotFileDiscountRequestController(IPlotFileDiscountRequestService service)
    {
        _service = service;
    }

    [HttpPost]
    public async Task<ActionResult<Common.Models.Responses.Response<CreatePlotFileDiscountRequestResDto>>> Create([FromBody] CreatePlotFileDiscountRequestReqDto request)
    {
        var result = await _service.CreateAsync(request);
        return Ok(result);
    }

    [HttpGet("{id}")]
    public async Task<ActionResult<Common.Models.Responses.Response<GetPlotFileDiscountRequestResDto>>> GetById(long id)
    {
        var result = await _service.GetByIdAsync(id);
        return Ok(result);
    }

    [HttpGet]
    public async Task<ActionResult<Common.Models.Responses.Response<Common.Models.Responses.ResponseListDto<GetPlotFileDiscountRequestListResDto>>>> GetList([FromQuery] GetPlotFileDiscountRequestListReqDto request)
    {
        var result = await _service.GetListAsync(request);
        return Ok(result);
    }
    
    /// <summary>
    /// The id comes from the URL path and the decision details from the JSON body. Both are handed
    /// to the service together, so the body alone does not identify which request is being
    /// approved.
    /// </summary>
    [HttpPost("{id}/approve")]
    public async Task<ActionResult<Common.Models.Responses.Response<bool>>> Approve(long id, [FromBody] ApprovePlotFileDiscountRequestDto request)
    {
        var result = await _service.ApproveAsync(id, request);
        return Ok(result);
    }

    [HttpPost("{id}/reject")]
    public async Task<ActionResult<Common.Models.Responses.Response<bool>>> Reject(long id, [FromBody] RejectPlotFileDiscountRequestDto request)
    {
        var result = await _service.RejectAsync(id, request);
        return Ok(result);
    }
}
