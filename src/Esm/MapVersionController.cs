/*
 * Serves map versions over HTTP at api/esm/map-versions with create, get-by-id, filtered list,
 * update and delete. Every action forwards its route, body or query input to IMapVersionService
 * and returns the service's Response in HTTP 200, so failures show up only inside the response
 * body.
 */
using PribeVik.Application.Esm.Services.MapVersions.Dtos;
using PribeVik.Application.Esm.Interfaces;
using PribeVik.Common.Models;
using PribeVik.Common.Models.Responses;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using System.Threading.Tasks;

namespace PribeVik.WebAPI.Controllers.Esm;

[Route("api/esm/map-versions")]
[ApiController]
[Authorize]
public class MapVersionController : BaseController<MapVersionController>
{
    private readonly IMapVersionService _mapVersionService;

    public MapVersionController(IMapVersionService mapVersionService)
    {
        _mapVersionService = mapVersionService;
    }

    [HttpPost]
    public async Task<ActionResult<Response<CreateMapVersionResDto>>> CreateMapVersion(
        [FromBody] CreateMapVersionReqDto request)
    {
        var result = await _mapVersionService.CreateMapVersionAsync(request);
        // The status is always 200, even when the service reports a failure.
        return Ok(result);
    }

    /// <summary>
    /// The id binds from the route as a long. A non-numeric segment fails binding and gets an
    /// automatic 400.
    /// </summary>
    [HttpGet("{id}")]
    public async Task<ActionResult<Response<GetMapVersionResDto>>> GetMapVersionById(long id)
    {
        var result = await _mapVersionService.GetMapVersionByIdAsync(id);
        return Ok(result);
    }

    [HttpGet]
    public async Task<ActionResult<Response<ResponseListDto<GetMapVersionListResDto>>>> GetMapVersions(
        [FromQuery] GetMapVersionListReqDto request)
    {
        var result = await _mapVersionService.GetMapVersionsAsync(request);
        return Ok(result);
    }

    [HttpPut("{id}")]
    public async Task<ActionResult<Response<bool>>> UpdateMapVersion(
        long id,
        [FromBody] UpdateMapVersionReqDto request)
    {
        // The id comes from the route and the changes from the body, and the service receives
        // both.
        var result = await _mapVersionService.UpdateMapVersionAsync(id, request);
        return Ok(result);
    }

    [HttpDelete("{id}")]
    public async Task<ActionResult<Response<bool>>> DeleteMapVersion(long id)
    {
        var result = await _mapVersionService.DeleteMapVersionAsync(id);
        return Ok(result);
    }
}
