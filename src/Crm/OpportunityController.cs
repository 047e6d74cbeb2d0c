/*
 * Serves opportunity records at api/crm/opportunities by forwarding each authenticated request to
 * IOpportunityService. Besides create, read, list, full update and delete, it offers a PATCH that
 * changes only an opportunity's stage. Each action passes the service's Response straight to Ok,
 * so outcomes are signalled in the envelope rather than through the HTTP status.
 */
using PribeVik.Application.Crm.Interfaces;
using PribeVik.Application.Crm.Services.Opportunities.Dtos;
using PribeVik.Common.Models.Responses;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;

namespace PribeVik.WebAPI.Controllers.Crm
{
    /// <summary>
    /// Authorize covers every action, including the stage move; ApiController returns 400 on failed
    /// binding or validation.
    /// </summary>
    [Route("api/crm/opportunities")]
    [ApiController]
    [Authorize]
    public class OpportunityController : BaseController<OpportunityController>
    {
        /// <summary>
        /// Provided by the constructor and shared by all six actions.
        /// </summary>
        private readonly IOpportunityService _opportunityService;

        public OpportunityController(IOpportunityService opportunityService)
        {
            _opportunityService = opportunityService;
        }

        /// <summary>
        /// Creates a new opportunity.
        /// </summary>
        [HttpPost]
        public async Task<ActionResult<Response<CreateOpportunityResDto>>> CreateOpportunity([FromBody] CreateOpportunityReqDto request)
        {
            // The JSON body is bound by FromBody; a body that cannot be parsed stops the request
            // with 400 before this line.
            var result = await _opportunityService.CreateOpportunityAsync(request);
            return Ok(result);
        }

        /// <summary>
        /// Retrieves an opportunity by its unique identifier.
        /// </summary>
        [HttpGet("{id}")]
        public async Task<ActionResult<Response<GetOpportunityResDto>>> GetOpportunityById(long id)
        {
            // Binding a non-numeric id to long fails, so the service only sees valid numbers.
            var result = await _opportunityService.GetOpportunityByIdAsync(id);
            return Ok(result);
        }

        /// <summary>
        /// Retrieves a paginated list of opportunities.
        /// </summary>
        [HttpGet]
        public async Task<ActionResult<Response<ResponseListDto<GetOpportunityListResDto>>>> GetOpportunities([FromQuery] GetOpportunityListReqDto request)
        {
            // Query-string keys fill the list DTO by name; keys that are absent keep default
            // values.
            var result = await _opportunityService.GetOpportunitiesAsync(request);
            return Ok(result);
        }

        /// <summary>
        /// Updates an existing opportunity.
        /// </summary>
        [HttpPut("{id}")]
        public async Task<ActionResult<Response<bool>>> UpdateOpportunity(long id, [FromBody] UpdateOpportunityReqDto request)
        {
            // A full update through PUT: the route id picks the record, and the whole DTO is
            // handed to the service.
            var result = await _opportunityService.UpdateOpportunityAsync(id, request);
            return Ok(result);
        }

        /// <summary>
        /// Moves an existing opportunity to a new stage.
        /// </summary>
        [HttpPatch("{id}/move-stage")]
        public async Task<ActionResult<Response<bool>>> MoveOpportunityStage(long id, [FromBody] MoveOpportunityStageReqDto request)
        {
            // Unlike the PUT above, this PATCH sends only a MoveOpportunityStageReqDto, so stage
            // changes go through their own service method with the route id.
            var result = await _opportunityService.MoveOpportunityStageAsync(id, request);
            return Ok(result);
        }

        /// <summary>
        /// Deletes an opportunity by its unique identifier.
        /// </summary>
        [HttpDelete("{id}")]
        public async Task<ActionResult<Response<bool>>> DeleteOpportunity(long id)
        {
            // The bool in the envelope reports the outcome; the response status is 200 either way.
            var result = await _opportunityService.DeleteOpportunityAsync(id);
            return Ok(result);
        }
    }
}
