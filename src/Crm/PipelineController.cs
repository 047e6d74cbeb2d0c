/*
 * Handles pipeline create, read, list, update and delete at api/crm/pipelines for authenticated
 * callers. Each action binds route, query or JSON input, awaits the matching IPipelineService
 * method and returns its Response through Ok.
 */
using PribeVik.Application.Crm.Interfaces;
using PribeVik.Application.Crm.Services.Pipelines.Dtos;
using PribeVik.Common.Models.Responses;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;

namespace PribeVik.WebAPI.Controllers.Crm
{
    /// <summary>
    /// ApiController converts binding and validation failures into 400 responses; Authorize
    /// requires authentication on all routes.
    /// </summary>
    [Route("api/crm/pipelines")]
    [ApiController]
    [Authorize]
    public class PipelineController : BaseController<PipelineController>
    {
        /// <summary>
        /// Assigned once from dependency injection and used by every action.
        /// </summary>
        private readonly IPipelineService _pipelineService;

        public PipelineController(IPipelineService pipelineService)
        {
            _pipelineService = pipelineService;
        }

        /// <summary>
        /// Creates a new pipeline.
        /// </summary>
        [HttpPost]
        public async Task<ActionResult<Response<CreatePipelineResDto>>> CreatePipeline([FromBody] CreatePipelineReqDto request)
        {
            // The request DTO is parsed from the JSON body; parse failures never reach the
            // service.
            var result = await _pipelineService.CreatePipelineAsync(request);
            return Ok(result);
        }

        /// <summary>
        /// Retrieves a pipeline by its unique identifier.
        /// </summary>
        [HttpGet("{id}")]
        public async Task<ActionResult<Response<GetPipelineResDto>>> GetPipelineById(long id)
        {
            // The id is taken from the route and must parse as a long.
            var result = await _pipelineService.GetPipelineByIdAsync(id);
            return Ok(result);
        }

        /// <summary>
        /// Retrieves a paginated list of pipelines.
        /// </summary>
        [HttpGet]
        public async Task<ActionResult<Response<ResponseListDto<GetPipelineListResDto>>>> GetPipelines([FromQuery] GetPipelineListReqDto request)
        {
            // Only the query string feeds this DTO, and missing keys keep their default values.
            var result = await _pipelineService.GetPipelinesAsync(request);
            return Ok(result);
        }

        /// <summary>
        /// Updates an existing pipeline.
        /// </summary>
        [HttpPut("{id}")]
        public async Task<ActionResult<Response<bool>>> UpdatePipeline(long id, [FromBody] UpdatePipelineReqDto request)
        {
            // The route id and the body are forwarded together; the service decides what a
            // mismatch or a missing record returns.
            var result = await _pipelineService.UpdatePipelineAsync(id, request);
            return Ok(result);
        }

        /// <summary>
        /// Deletes a pipeline by its unique identifier.
        /// </summary>
        [HttpDelete("{id}")]
        public async Task<ActionResult<Response<bool>>> DeletePipeline(long id)
        {
            // Status 200 is returned regardless of the bool result in the envelope.
            var result = await _pipelineService.DeletePipelineAsync(id);
            return Ok(result);
        }
    }
}
