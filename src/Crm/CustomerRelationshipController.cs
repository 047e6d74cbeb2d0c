/*
 * Maps authenticated requests under api/crm/customer-relationships onto
 * ICustomerRelationshipService, one service call per action, covering create, read by id, paged
 * list, update and delete. Every action wraps whatever Response the service returns in Ok. A
 * failure the service reports therefore still reaches the client with status 200, and the client
 * has to read the envelope to tell it apart from success.
 */
using PribeVik.Application.Crm.Interfaces;
using PribeVik.Application.Crm.Services.Customers.Dtos;
using PribeVik.Common.Models.Responses;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;

namespace PribeVik.WebAPI.Controllers.Crm
{
    /// <summary>
    /// The class-level Authorize applies to all five actions; ApiController answers invalid bound
    /// input with an automatic 400.
    /// </summary>
    [Route("api/crm/customer-relationships")]
    [ApiController]
    [Authorize]
    public class CustomerRelationshipController : BaseController<CustomerRelationshipController>
    {
        /// <summary>
        /// Set by dependency injection in the constructor; all actions share this single instance
        /// for the lifetime of the controller.
        /// </summary>
        private readonly ICustomerRelationshipService _customerRelationshipService;

        public CustomerRelationshipController(ICustomerRelationshipService customerRelationshipService)
        {
            _customerRelationshipService = customerRelationshipService;
        }

        /// <summary>
        /// Creates a new customer relationship.
        /// </summary>
        [HttpPost]
        public async Task<ActionResult<Response<CreateCustomerRelationshipResDto>>> CreateCustomerRelationship([FromBody] CreateCustomerRelationshipReqDto request)
        {
            // The body is read as JSON because of FromBody; if binding fails, this call never
            // runs.
            var result = await _customerRelationshipService.CreateCustomerRelationshipAsync(request);
            return Ok(result);
        }

        /// <summary>
        /// Retrieves a customer relationship by its unique identifier.
        /// </summary>
        [HttpGet("{id}")]
        public async Task<ActionResult<Response<GetCustomerRelationshipResDto>>> GetCustomerRelationshipById(long id)
        {
            // A non-numeric id segment fails binding to long, so only parsable ids reach the
            // lookup.
            var result = await _customerRelationshipService.GetCustomerRelationshipByIdAsync(id);
            return Ok(result);
        }

        /// <summary>
        /// Retrieves a paginated list of customer relationships.
        /// </summary>
        [HttpGet]
        public async Task<ActionResult<Response<ResponseListDto<GetCustomerRelationshipListResDto>>>> GetCustomerRelationships([FromQuery] GetCustomerRelationshipListReqDto request)
        {
            // Paging and filter values come only from the query string; this action reads no body.
            var result = await _customerRelationshipService.GetCustomerRelationshipsAsync(request);
            return Ok(result);
        }

        /// <summary>
        /// Updates an existing customer relationship.
        /// </summary>
        [HttpPut("{id}")]
        public async Task<ActionResult<Response<bool>>> UpdateCustomerRelationship(long id, [FromBody] UpdateCustomerRelationshipReqDto request)
        {
            // The id from the route selects the relationship, and the JSON body supplies the new
            // values; both are forwarded as they are.
            var result = await _customerRelationshipService.UpdateCustomerRelationshipAsync(id, request);
            return Ok(result);
        }

        /// <summary>
        /// Deletes a customer relationship by its unique identifier.
        /// </summary>
        [HttpDelete("{id}")]
        public async Task<ActionResult<Response<bool>>> DeleteCustomerRelationship(long id)
        {
            // The bool result is returned inside the envelope with status 200 whether or not
            // anything was deleted.
            var result = await _customerRelationshipService.DeleteCustomerRelationshipAsync(id);
            return Ok(result);
        }
    }
}
