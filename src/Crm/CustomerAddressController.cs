/*
 * Provides create, read, list, update and delete endpoints for customer addresses under
 * api/crm/customer-addresses. Each one passes its bound input to ICustomerAddressService and
 * returns the service's Response inside a 200 OK. Input arrives in three ways: a JSON body for
 * create and update, the {id} route segment for single-record calls, and query-string fields for
 * the list call. [Authorize] on the class applies to every action, and [ApiController] rejects
 * invalid bound models with 400 before an action runs.
 */
using PribeVik.Application.Crm.Interfaces;
using PribeVik.Application.Crm.Services.Customers.Dtos;
using PribeVik.Common.Models.Responses;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;

namespace PribeVik.WebAPI.Controllers.Crm;

/// <summary>
/// CRM customer address controller
/// </summary>
[Route("api/crm/customer-addresses")]
[ApiController]
[Authorize]
public class CustomerAddressController : BaseController<CustomerAddressController>
{
    private readonly ICustomerAddressService _customerAddressService;

    public CustomerAddressController(ICustomerAddressService customerAddressService)
    {
        _customerAddressService = customerAddressService;
    }

    /// <summary>
    /// Create customer address
    /// </summary>
    [HttpPost]
    public async Task<ActionResult<Response<CreateCustomerAddressResDto>>> CreateCustomerAddress([FromBody] CreateCustomerAddressReqDto request)
    {
        // The controller itself inspects nothing in the body before forwarding it.
        Response<CreateCustomerAddressResDto> response = await _customerAddressService.CreateCustomerAddressAsync(request);
        return Ok(response);
    }

    /// <summary>
    /// Get customer address by id
    /// </summary>
    [HttpGet("{id}")]
    public async Task<ActionResult<Response<GetCustomerAddressResDto>>> GetCustomerAddressById(long id)
    {
        Response<GetCustomerAddressResDto> response = await _customerAddressService.GetCustomerAddressByIdAsync(id);
        return Ok(response);
    }

    /// <summary>
    /// Get customer addresses list
    /// </summary>
    [HttpGet]
    public async Task<ActionResult<Response<ResponseListDto<GetCustomerAddressListResDto>>>> GetCustomerAddresses([FromQuery] GetCustomerAddressListReqDto request)
    {
        // Fields of the list request are bound from the query string, and the result comes back
        // wrapped in ResponseListDto rather than as a bare list.
        Response<ResponseListDto<GetCustomerAddressListResDto>> response = await _customerAddressService.GetCustomerAddressesAsync(request);
        return Ok(response);
    }

    /// <summary>
    /// Update customer address
    /// </summary>
    [HttpPut("{id}")]
    public async Task<ActionResult<Response<bool>>> UpdateCustomerAddress(long id, [FromBody] UpdateCustomerAddressReqDto request)
    {
        // The route id and the body are passed to the service separately; nothing here checks that
        // they refer to the same record.
        Response<bool> response = await _customerAddressService.UpdateCustomerAddressAsync(id, request);
        return Ok(response);
    }

    /// <summary>
    /// Delete customer address
    /// </summary>
    [HttpDelete("{id}")]
    public async Task<ActionResult<Response<bool>>> DeleteCustomerAddress(long id)
    {
        Response<bool> response = await _customerAddressService.DeleteCustomerAddressAsync(id);
        return Ok(response);
    }
}
