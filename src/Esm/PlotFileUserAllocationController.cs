/*
 * Manages allocations that link users to plot files, offering create, fetch, update and delete
 * plus three read views. Those views are a general filtered list, a "my" list, and all allocations
 * for a single plot file. Every action delegates to the injected allocation service and returns
 * its Response as 200 OK, so callers learn the real outcome from the envelope. Only authenticated
 * callers reach any action.
 */
using PribeVik.Application.Esm.Interfaces;
using PribeVik.Application.Esm.Services.PlotFileUserAllocations.Dtos;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;

namespace PribeVik.WebAPI.Controllers.Esm;

[Route("api/esm/plot-file-user-allocations")]
[ApiController]
[Authorize]
public class PlotFileUserAllocationController : BaseController<PlotFileUserAllocationController>
{
    private readonly IPlotFileUserAllocationService _allocationService;

    public PlotFileUserAllocationController(IPlotFileUserAllocationService allocationService)
    {
        _allocationService = allocationService;
    }

    [HttpPost]
    public async Task<ActionResult<Common.Models.Responses.Response<PlotFileUserAllocationResDto>>> Create([FromBody] CreatePlotFileUserAllocationReqDto request)
    {
        var result = await _allocationService.CreateAsync(request);
        return Ok(result);
    }

    [HttpGet("{id}")]
    public async Task<ActionResult<Common.Models.Responses.Response<PlotFileUserAllocationResDto>>> GetById(long id)
    {
        var result = await _allocationService.GetByIdAsync(id);
        return Ok(result);
    }

    /// <summary>
    /// In ASP.NET Core routing, the literal "my-allocations" segment wins over the "{id}" template,
    /// so this path is never bound as an id. The action takes the same query DTO as GetList. The
    /// only difference is which service method receives it, because the controller itself passes no
    /// caller identity.
    /// </summary>
    [HttpGet("my-allocations")]
    public async Task<ActionResult<Common.Models.Responses.Response<Common.Models.Responses.ResponseListDto<PlotFileUserAllocationResDto>>>> GetMyAllocations([FromQuery] GetPlotFileUserAllocationListReqDto request)
    {
        var result = await _allocationService.GetMyAllocationsAsync(request);
        return Ok(result);
    }

    /// <summary>
    /// This view returns a plain List rather than the ResponseListDto wrapper used by the paged
    /// lists, so it has no paging envelope.
    /// </summary>
    [HttpGet("by-plot-file/{plotFileId}")]
    public async Task<ActionResult<Common.Models.Responses.Response<List<PlotFileUserAllocationResDto>>>> GetByPlotFileId(long plotFileId)
    {
        var result = await _allocationService.GetByPlotFileIdAsync(plotFileId);
        return Ok(result);
    }

    [HttpGet]
    public async Task<ActionResult<Common.Models.Responses.Response<Common.Models.Responses.ResponseListDto<PlotFileUserAllocationResDto>>>> GetList([FromQuery] GetPlotFileUserAllocationListReqDto request)
    {
        var result = await _allocationService.GetListAsync(request);
        return Ok(result);
    }

    /// <summary>
    /// PUT replaces the allocation identified by the path id using the body DTO, and the service
    /// reports the result as a bool inside the Response.
    /// </summary>
    [HttpPut("{id}")]
    public async Task<ActionResult<Common.Models.Responses.Response<bool>>> Update(long id, [FromBody] UpdatePlotFileUserAllocationReqDto request)
    {
        var result = await _allocationService.UpdateAsync(id, request);
        return Ok(result);
    }

    /// <summary>
    /// Delete takes only the path id, and its bool result is wrapped in the Response envelope like
    /// Update's.
    /// </summary>
    [HttpDelete("{id}")]
    public async Task<ActionResult<Common.Models.Responses.Response<bool>>> Delete(long id)
    {
        var result = await _allocationService.DeleteAsync(id);
        return Ok(result);
    }
}
