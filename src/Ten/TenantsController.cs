/*
 * Provides authenticated tenant management: create, update and delete, lookups by id, domain and
 * code, a full listing, activation toggles and a tenant-code route. Each action hands its
 * arguments to the tenant service and returns the envelope in a 200 result. The single-tenant
 * lookups, the listing and creation all use the same response DTO type.
 */
using PribeVik.Application.Ten.Interfaces;
using PribeVik.Application.Ten.Services.Dtos;
using PribeVik.Common.Models.Responses;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;

namespace PribeVik.WebAPI.Controllers.Ten;

[Route("api/ten/tenants")]
[ApiController]
[Authorize]
public class TenantsController : BaseController<TenantsController>
{
    private readonly ITenantService _tenantService;

    public TenantsController(ITenantService tenantService)
    {
        _tenantService = tenantService;
    }

    [HttpPost]
    public async Task<ActionResult<Response<CreateTenantResDto>>> CreateTenant([FromBody] CreateTenantReqDto request)
    {
        // The second argument is always null from this route.
        var response = await _tenantService.CreateTenantAsync(request, null);
        return Ok(response);
    }

    [HttpGet("{id}")]
    public async Task<ActionResult<Response<CreateTenantResDto>>> GetTenantById(long id)
    {
        var response = await _tenantService.GetTenantByIdAsync(id);
        return Ok(response);
    }

    [HttpGet("domain/{domain}")]
    public async Task<ActionResult<Response<CreateTenantResDto>>> GetTenantByDomain(string domain)
    {
        var response = await _tenantService.GetTenantByDomainAsync(domain);
        return Ok(response);
    }

    [HttpGet("code/{code}")]
    public async Task<ActionResult<Response<CreateTenantResDto>>> GetTenantByCode(string code)
    {
        var response = await _tenantService.GetTenantByCodeAsync(code);
        return Ok(response);
    }

    [HttpGet]
    public async Task<ActionResult<Response<List<CreateTenantResDto>>>> GetAllTenants()
    {
        var response = await _tenantService.GetAllTenantsAsync();
        return Ok(response);
    }

    [HttpPut("{id}")]
    public async Task<ActionResult<Response<bool>>> UpdateTenant(long id, [FromBody] CreateTenantReqDto request)
    {
        var response = await _tenantService.UpdateTenantAsync(id, request);
        return Ok(response);
    }

    [HttpDelete("{id}")]
    public async Task<ActionResult<Response<bool>>> DeleteTenant(long id)
    {
        // Deletion, like activation, reports only a bool in the envelope.
        var response = await _tenantService.DeleteTenantAsync(id);
        return Ok(response);
    }

    [HttpPost("{id}/activate")]
    public async Task<ActionResult<Response<bool>>> ActivateTenant(long id)
    {
        var response = await _tenantService.ActivateTenantAsync(id);
        return Ok(response);
    }

    [HttpPost("{id}/deactivate")]
    public async Task<ActionResult<Response<bool>>> DeactivateTenant(long id)
    {
        var response = await _tenantService.DeactivateTenantAsync(id);
        return Ok(response);
    }

    [HttpGet("{id}/tenant-code")]
    public async Task<ActionResult<Response<GetTenantCodeResDto>>> GetOrCreateTenantCode(long id)
    {
        var response = await _tenantService.GetOrCreateTenantCodeAsync(id);
        return Ok(response);
    }
}
