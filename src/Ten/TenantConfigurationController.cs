/*
 * Routes tenant configuration requests to one configuration service and returns each service
 * envelope inside a 200 result. These cover general settings, modules, screens, enable and disable
 * state, theme and SMTP settings. The class carries no authorization attribute, so each action
 * declares its own; the domain startup lookup is the only one marked anonymous. Theme routes come
 * in pairs: the variant without a tenant id passes null to the service, and the variant with one
 * passes it through.
 */
using PribeVik.Application.Ten.Interfaces;
using PribeVik.Application.Ten.Services.Dtos;
using PribeVik.Common.Models.Responses;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;

namespace PribeVik.WebAPI.Controllers.Ten;

[Route("api/ten/tenant-configurations")]
[ApiController]
public class TenantConfigurationController : BaseController<TenantConfigurationController>
{
    private readonly ITenantConfigurationService _tenantConfigurationService;

    public TenantConfigurationController(ITenantConfigurationService tenantConfigurationService)
    {
        _tenantConfigurationService = tenantConfigurationService;
    }

    [Authorize]
    [HttpGet("tenant/{tenantId}")]
    public async Task<ActionResult<Response<GetTenantConfigurationResponseDto>>> GetTenantConfiguration(long tenantId)
    {
        var response = await _tenantConfigurationService.GetTenantConfigurationAsync(tenantId);
        return Ok(response);
    }

    /// <summary>
    /// Marked anonymous, so startup info can be read by domain with no signed-in user; whatever the
    /// service puts in this response is visible to anyone who knows a domain.
    /// </summary>
    [AllowAnonymous]
    [HttpGet("startup/domain/{domain}")]
    public async Task<ActionResult<Response<GetTenantStartupInfoResponseDto>>> GetTenantStartupInfoByDomain(string domain)
    {
        var response = await _tenantConfigurationService.GetTenantStartupInfoByDomainAsync(domain);
        return Ok(response);
    }

    [Authorize]
    [HttpPut("tenant/{tenantId}")]
    public async Task<ActionResult<Response<GetTenantConfigurationResponseDto>>> UpdateTenantConfiguration(
        long tenantId,
        [FromBody] UpdateTenantConfigurationRequestDto request)
    {
        // The route supplies the tenant id and the body supplies the new settings; the same tenant
        // id value is not read from the body here.
        var response = await _tenantConfigurationService.UpdateTenantConfigurationAsync(tenantId, request);
        return Ok(response);
    }

    /// <summary>
    /// Modules and screens share a pattern: PUT on the path toggles an item using the body, and GET
    /// on the same path lists the items, so the two routes differ only by verb.
    /// </summary>
    [Authorize]
    [HttpPut("tenant/{tenantId}/modules")]
    public async Task<ActionResult<Response<bool>>> EnableDisableModule(
        long tenantId,
        [FromBody] EnableDisableModuleRequestDto request)
    {
        var response = await _tenantConfigurationService.EnableDisableModuleAsync(tenantId, request);
        return Ok(response);
    }

    [Authorize]
    [HttpGet("tenant/{tenantId}/modules")]
    public async Task<ActionResult<Response<List<ModuleInfoDto>>>> GetTenantModules(long tenantId)
    {
        var response = await _tenantConfigurationService.GetTenantModulesAsync(tenantId);
        return Ok(response);
    }

    [Authorize]
    [HttpPut("tenant/{tenantId}/screens")]
    public async Task<ActionResult<Response<bool>>> EnableDisableScreen(
        long tenantId,
        [FromBody] EnableDisableScreenRequestDto request)
    {
        var response = await _tenantConfigurationService.EnableDisableScreenAsync(tenantId, request);
        return Ok(response);
    }

    [Authorize]
    [HttpGet("tenant/{tenantId}/screens")]
    public async Task<ActionResult<Response<List<ScreenInfoDto>>>> GetTenantScreens(long tenantId)
    {
        var response = await _tenantConfigurationService.GetTenantScreensAsync(tenantId);
        return Ok(response);
    }

    [Authorize]
    [HttpPost("tenant/{tenantId}/enable")]
    public async Task<ActionResult<Response<bool>>> EnableTenant(long tenantId)
    {
        var response = await _tenantConfigurationService.EnableTenantAsync(tenantId);
        return Ok(response);
    }

    [Authorize]
    [HttpPost("tenant/{tenantId}/disable")]
    public async Task<ActionResult<Response<bool>>> DisableTenant(long tenantId)
    {
        var response = await _tenantConfigurationService.DisableTenantAsync(tenantId);
        return Ok(response);
    }

    [Authorize]
    [HttpGet("theme-configuration")]
    public async Task<ActionResult<Response<GetThemeConfigurationResponseDto>>> GetThemeConfiguration()
    {
        // Null signals that no tenant id came with the request. The overload below differs only by
        // the tenantId route segment, which is why both share one action name.
        var response = await _tenantConfigurationService.GetThemeConfigurationAsync(null);
        return Ok(response);
    }

    [Authorize]
    [HttpGet("theme-configuration/{tenantId}")]
    public async Task<ActionResult<Response<GetThemeConfigurationResponseDto>>> GetThemeConfiguration(long tenantId)
    {
        var response = await _tenantConfigurationService.GetThemeConfigurationAsync(tenantId);
        return Ok(response);
    }

    [Authorize]
    [HttpPut("theme-configuration")]
    public async Task<ActionResult<Response<UpdateThemeConfigurationResponseDto>>> UpdateThemeConfiguration(
        [FromBody] UpdateThemeConfigurationRequestDto request)
    {
        // Mirrors the read pair: null here, the route value in the overload below, with the same
        // request body type in both.
        var response = await _tenantConfigurationService.UpdateThemeConfigurationAsync(null, request);
        return Ok(response);
    }

    [Authorize]
    [HttpPut("theme-configuration/{tenantId}")]
    public async Task<ActionResult<Response<UpdateThemeConfigurationResponseDto>>> UpdateThemeConfiguration(
        long tenantId,
        [FromBody] UpdateThemeConfigurationRequestDto request)
    {
        var response = await _tenantConfigurationService.UpdateThemeConfigurationAsync(tenantId, request);
        return Ok(response);
    }

    [Authorize]
    [HttpPut("tenant/{tenantId}/smtp-settings")]
    public async Task<ActionResult<Response<GetTenantConfigurationResponseDto>>> UpdateTenantSmtpSettings(
        long tenantId,
        [FromBody] UpdateTenantSmtpSettingsRequestDto request)
    {
        var response = await _tenantConfigurationService.UpdateTenantSmtpSettingsAsync(tenantId, request);
        return Ok(response);
    }
}
