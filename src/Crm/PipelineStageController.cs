/*
 * Exposes create, read, list, update and delete endpoints for CRM pipeline stages under
 * api/crm/pipeline-stages, and every one of them requires an authenticated caller. Each action
 * passes its route id, JSON body or query-bound request straight to the injected stage service. It
 * then returns that service's Response wrapper through Ok, so the HTTP status is 200 whatever the
 * service reports. No state is shared between calls beyond the service reference.
 */
using PribeVik.Application.Crm.Interfaces;
using PribeVik.Application.Crm.Services.PipelineStages.Dtos;
using PribeVik.Common.Models.Responses;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;

namespace PribeVik.WebAPI.Controllers.Crm;

[Route("api/crm/pipeline-stages")]
[ApiController]
[Authorize]
public class PipelineStageController : BaseController<PipelineStageController>
{
    private readonly IPipelineStageService _pipelineStageService;

    public PipelineStageController(
        IPipelineStageService pipelineStageService)
    {
        _pipelineStageService = pipelineStageService;
    }

    [HttpPost]
    public async Task<ActionResult<Response<CreatePipelineStageResDto>>> CreatePipelineStage([FromBody] CreatePipelineStageReqDto request)
    {
        var response = await _pipelineStageService.CreatePipelineStageAsync(request);
        return Ok(response);
    }

    [HttpGet("{id}")]
    public async Task<ActionResult<Response<GetPipelineStageResDto>>> GetPipelineStageById(long id)
    {
        var response = await _pipelineStageService.GetPipelineStageByIdAsync(id);
        return Ok(response);
    }

    [HttpGet]
    public async Task<ActionResult<Response<ResponseListDto<GetPipelineStageListResDto>>>> GetPipelineStages([FromQuery] GetPipelineStageListReqDto request)
    {
        var response = await _pipelineStageService.GetPipelineStagesAsync(request);
        return Ok(response);
    }

    [HttpPut("{id}")]
    public async Task<ActionResult<Response<bool>>> UpdatePipelineStage(long id, [FromBody] UpdatePipelineStageReqDto request)
    {
        var response = await _pipelineStageService.UpdatePipelineStageAsync(id, request);
        return Ok(response);
    }

    [HttpDelete("{id}")]
    public async Task<ActionResult<Response<bool>>> DeletePipelineStage(long id)
    {
        var response = await _pipelineStageService.DeletePipelineStageAsync(id);
        return Ok(response);
    }
}
