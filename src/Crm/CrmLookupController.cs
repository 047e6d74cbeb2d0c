/*
 * Exposes four read-only GET endpoints under api/crm/lookups. Each one forwards straight to the
 * injected ICrmLookupService and wraps its Response in a 200 OK. The class-level [Authorize] means
 * every endpoint requires an authenticated caller.
 */
using PribeVik.Application.Crm.Interfaces;
using PribeVik.Application.Crm.Services.Customers.Dtos;
using PribeVik.Common.Models.Responses;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;

namespace PribeVik.WebAPI.Controllers.Crm;

/// <summary>
/// CRM lookup controller
/// </summary>
[Route("api/crm/lookups")]
[ApiController]
[Authorize]
public class CrmLookupController : BaseController<CrmLookupController>
{
    /// <summary>
    /// Set once by dependency injection through the constructor; it is the only dependency the
    /// actions use.
    /// </summary>
    private readonly ICrmLookupService _crmLookupService;

    public CrmLookupController(ICrmLookupService crmLookupService)
    {
        _crmLookupService = crmLookupService;
    }

    /// <summary>
    /// Get contact types
    /// </summary>
    [HttpGet("contact-types")]
    public async Task<ActionResult<Response<List<ContactTypeLookupResDto>>>> GetContactTypes()
    {
        // The action takes no input. Whether the lookup succeeded is carried inside the Response
        // body, because Ok always sends status 200 whatever that body contains.
        Response<List<ContactTypeLookupResDto>> response = await _crmLookupService.GetContactTypesAsync();
        return Ok(response);
    }

    /// <summary>
    /// Get address types
    /// </summary>
    [HttpGet("address-types")]
    public async Task<ActionResult<Response<List<AddressTypeLookupResDto>>>> GetAddressTypes()
    {
        Response<List<AddressTypeLookupResDto>> response = await _crmLookupService.GetAddressTypesAsync();
        return Ok(response);
    }

    /// <summary>
    /// Get relationship types
    /// </summary>
    [HttpGet("relationship-types")]
    public async Task<ActionResult<Response<List<RelationshipTypeLookupResDto>>>> GetRelationshipTypes()
    {
        Response<List<RelationshipTypeLookupResDto>> response = await _crmLookupService.GetRelationshipTypesAsync();
        return Ok(response);
    }

    /// <summary>
    /// Get customer types
    /// </summary>
    [HttpGet("customer-types")]
    public async Task<ActionResult<Response<List<CustomerTypeLookupResDto>>>> GetCustomerTypes()
    {
        // Follows the same forwarding pattern as the other lookups and returns the service result
        // unchanged.
        Response<List<CustomerTypeLookupResDto>> response = await _crmLookupService.GetCustomerTypesAsync();
        return Ok(response);
    }
}
