/*
 * Serves authenticated create, read, list, update and delete endpoints for land records under
 * api/esm/land, and each action forwards to exactly one method of the injected land service.
 * Create and update bind a JSON body, and the list binds its filter from the query string. Every
 * action wraps the service's Response envelope in a 200 OK, so failures surface only through its
 * IsSuccess and Message.
 */
using PribeVik.Application.Esm.Interfaces;
using PribeVik.Application.Esm.Services.Dtos;
using PribeVik.Common.Models.Responses;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;

namespace PribeVik.WebAPI.Controllers.Esm;

[Route("api/esm/land")]
[ApiController]
[Authorize]
public class LandController(ILandService landService) : BaseController<LandController>
{
    private readonly ILandService _landService = landService;

    [HttpPost]
    public async Task<ActionResult<Response<CreateLandResDto>>> CreateLand([FromBody] CreateLandReqDto request)
    {
        var response = await _landService.CreateLandAsync(request);
        return Ok(response);
    }

    [HttpGet("{id}")]
    public async Task<ActionResult<Response<GetLandResponseDto>>> GetLandById(long id)
    {
        var response = await _landService.GetLandByIdAsync(id);
        return Ok(response);
    }

    [HttpGet]
    public async Task<ActionResult<Response<ResponseListDto<GetLandListResponseDto>>>> GetLands([FromQuery] GetLandListRequestDto request)
    {
        var response = await _landService.GetLandsAsync(request);
        return Ok(response);
    }

    [HttpPut("{id}")]
    public async Task<ActionResult<Response<bool>>> UpdateLand(long id, [FromBody] UpdateLandReqDto request)
    {
        // The route id and the body are handed over separately, and nothing here checks that they
        // agree.
        var response = await _landService.UpdateLandAsync(id, request);
        return Ok(response);
    }

    [HttpDelete("{id}")]
    public async Task<ActionResult<Response<bool>>> DeleteLand(long id)
    {
        var response = await _landService.DeleteLandAsync(id);
        return Ok(response);
    }
}
