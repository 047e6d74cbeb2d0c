/*
 * Exposes lead create, read, list, update and delete over HTTP at api/crm/leads, each delegating
 * to ILeadService. Create and update bind from form fields instead of JSON, while reads and
 * deletes take a route id or query parameters. Results are returned through Ok without being
 * examined.
 */
using PribeVik.Application.Crm.Interfaces;
using PribeVik.Application.Crm.Services.Leads.Dtos;
using PribeVik.Common.Models.Responses;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;

namespace PribeVik.WebAPI.Controllers.Crm
{
    /// <summary>
    /// Every action requires an authenticated user; ApiController rejects invalid bound input with
    /// a 400.
    /// </summary>
    [Route("api/crm/leads")]
    [ApiController]
    [Authorize]
    public class LeadController : BaseController<LeadController>
    {
        /// <summary>
        /// Injected once and never reassigned.
        /// </summary>
        private readonly ILeadService _leadService;

        public LeadController(ILeadService leadService)
        {
            _leadService = leadService;
        }

        /// <summary>
        /// Creates a new lead.
        /// Accepts multipart/form-data.
        /// </summary>
        [HttpPost]
        public async Task<ActionResult<Response<CreateLeadResDto>>> CreateLead([FromForm] CreateLeadReqDto request)
        {
            // FromForm binds the DTO from form fields, so a JSON body is not read by this action.
            var result = await _leadService.CreateLeadAsync(request);
            return Ok(result);
        }

        /// <summary>
        /// Retrieves a lead by its unique identifier.
        /// </summary>
        [HttpGet("{id}")]
        public async Task<ActionResult<Response<GetLeadResDto>>> GetLeadById(long id)
        {
            // The route id must parse as a long; otherwise binding fails before the service is
            // called.
            var result = await _leadService.GetLeadByIdAsync(id);
            return Ok(result);
        }

        /// <summary>
        /// Retrieves a paginated list of leads.
        /// </summary>
        [HttpGet]
        public async Task<ActionResult<Response<ResponseListDto<GetLeadListResDto>>>> GetLeads([FromQuery] GetLeadListReqDto request)
        {
            // List criteria are bound from query-string keys matching the DTO's property names.
            var result = await _leadService.GetLeadsAsync(request);
            return Ok(result);
        }

        /// <summary>
        /// Updates an existing lead.
        /// Accepts multipart/form-data.
        /// </summary>
        [HttpPut("{id}")]
        public async Task<ActionResult<Response<bool>>> UpdateLead(long id, [FromForm] UpdateLeadReqDto request)
        {
            // The id comes from the route, and the remaining fields come from the form, as in
            // create.
            var result = await _leadService.UpdateLeadAsync(id, request);
            return Ok(result);
        }

        /// <summary>
        /// Deletes a lead by its unique identifier.
        /// </summary>
        [HttpDelete("{id}")]
        public async Task<ActionResult<Response<bool>>> DeleteLead(long id)
        {
            // Success or failure travels in the returned envelope; the HTTP status stays 200.
            var result = await _leadService.DeleteLeadAsync(id);
            return Ok(result);
        }
    }
}
