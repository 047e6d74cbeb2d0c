/*
 * Routes authenticated HTTP requests under api/crm/customer-contacts to an injected contact
 * service. Each action binds its input, awaits a single service call and returns the service's
 * Response envelope through Ok. Because no action looks inside that envelope, the service alone
 * decides what a success or failure looks like, and the HTTP status is 200 whenever the call
 * returns without throwing.
 */
using PribeVik.Application.Crm.Interfaces;
using PribeVik.Application.Crm.Services.Customers.Dtos;
using PribeVik.Common.Models.Responses;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;

namespace PribeVik.WebAPI.Controllers.Crm
{
    /// <summary>
    /// With ApiController, a request that fails model binding or validation gets a 400 before any
    /// action runs; Authorize makes every route here require an authenticated caller.
    /// </summary>
    [Route("api/crm/customer-contacts")]
    [ApiController]
    [Authorize]
    public class CustomerContactController : BaseController<CustomerContactController>
    {
        /// <summary>
        /// Injected once through the constructor and never reassigned; it is the only collaborator
        /// the actions call.
        /// </summary>
        private readonly ICustomerContactService _customerContactService;

        public CustomerContactController(ICustomerContactService customerContactService)
        {
            _customerContactService = customerContactService;
        }

        /// <summary>
        /// Creates a new customer contact.
        /// </summary>
        [HttpPost]
        public async Task<ActionResult<Response<CreateCustomerContactResDto>>> CreateCustomerContact([FromBody] CreateCustomerContactReqDto request)
        {
            // A malformed or missing JSON body is turned into a 400 by ApiController binding, so
            // by this point request is a parsed DTO.
            var result = await _customerContactService.CreateCustomerContactAsync(request);
            return Ok(result);
        }

        /// <summary>
        /// Retrieves a customer contact by its unique identifier.
        /// </summary>
        [HttpGet("{id}")]
        public async Task<ActionResult<Response<GetCustomerContactResDto>>> GetCustomerContactById(long id)
        {
            // The id comes from the route segment; text that does not parse as a long fails
            // binding and never reaches the service.
            var result = await _customerContactService.GetCustomerContactByIdAsync(id);
            return Ok(result);
        }

        /// <summary>
        /// Retrieves a paginated list of customer contacts.
        /// </summary>
        [HttpGet]
        public async Task<ActionResult<Response<ResponseListDto<GetCustomerContactListResDto>>>> GetCustomerContacts([FromQuery] GetCustomerContactListReqDto request)
        {
            // Each DTO property is filled from the query-string key of the same name; keys that
            // are left out keep the DTO's defaults.
            var result = await _customerContactService.GetCustomerContactsAsync(request);
            return Ok(result);
        }

        /// <summary>
        /// Updates an existing customer contact.
        /// </summary>
        [HttpPut("{id}")]
        public async Task<ActionResult<Response<bool>>> UpdateCustomerContact(long id, [FromBody] UpdateCustomerContactReqDto request)
        {
            // The route id and the body both go to the service unchanged, and the bool it reports
            // is passed back inside the envelope.
            var result = await _customerContactService.UpdateCustomerContactAsync(id, request);
            return Ok(result);
        }

        /// <summary>
        /// Deletes a customer contact by its unique identifier.
        /// </summary>
        [HttpDelete("{id}")]
        public async Task<ActionResult<Response<bool>>> DeleteCustomerContact(long id)
        {
            var result = await _customerContactService.DeleteCustomerContactAsync(id);
            return Ok(result);
        }
    }
}
