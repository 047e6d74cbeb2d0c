/*
 * Lets the signed-in user check, perform and list tenant switches. Every action reads the user id
 * from the injected current-user service rather than from the request, so callers can only act for
 * themselves. Each service result is returned in a 200 OK.
 */
using System.Collections.Generic;
using System.Security.Claims;
using System.Threading.Tasks;
using PribeVik.Application.Iam.Interfaces;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;

namespace PribeVik.WebAPI.Controllers.Iam;

[Route("api/iam/tenant-switch")]
[ApiController]
[Authorize]
public class TenantSwitchController : BaseController<TenantSwitchController>
{
    private readonly ITenantSwitchService _tenantSwitchService;
    private readonly ICurrentUserService _currentUserService;

    public TenantSwitchController(
        ITenantSwitchService tenantSwitchService,
        ICurrentUserService currentUserService)
    {
        _tenantSwitchService = tenantSwitchService;
        _currentUserService = currentUserService;
    }

    [HttpGet("can-switch/{tenantId}")]
    public async Task<ActionResult<PribeVik.Common.Models.Responses.Response<bool>>> CanSwitchTenant(long tenantId)
    {
        // Only the tenant id comes from the route; the user id always comes from the current-user
        // service.
        var response = await _tenantSwitchService.CanSwitchTenantAsync(_currentUserService.UserId, tenantId);
        return Ok(response);
    }

    /// <summary>
    /// Uses POST, unlike the read-only checks, and returns a string payload whose meaning is set by
    /// the service.
    /// </summary>
    [HttpPost("switch/{tenantId}")]
    public async Task<ActionResult<PribeVik.Common.Models.Responses.Response<string>>> SwitchTenant(long tenantId)
    {
        var response = await _tenantSwitchService.SwitchTenantAsync(_currentUserService.UserId, tenantId);
        return Ok(response);
    }

    /// <summary>
    /// Returns the tenant ids as a list of longs, which callers can pass to the switch routes
    /// above.
    /// </summary>
    [HttpGet("accessible-tenants")]
    public async Task<ActionResult<PribeVik.Common.Models.Responses.Response<List<long>>>> GetAccessibleTenants()
    {
        var response = await _tenantSwitchService.GetAccessibleTenantsAsync(_currentUserService.UserId);
        return Ok(response);
    }
}
