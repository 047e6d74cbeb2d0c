/*
 * Contract for per-tenant settings: general configuration, SMTP settings, theme, startup info
 * looked up by domain, per-tenant module and screen switches, and tenant activation. Each call
 * returns a Response carrying a success flag and message.
 */
using PribeVik.Application.Ten.Services.Dtos;
using PribeVik.Common.Models.Responses;

namespace PribeVik.Application.Ten.Interfaces;

public interface ITenantConfigurationService
{
    Task<Response<GetTenantConfigurationResponseDto>> GetTenantConfigurationAsync(long tenantId);
    Task<Response<GetTenantStartupInfoResponseDto>> GetTenantStartupInfoByDomainAsync(string domain);
    Task<Response<GetTenantConfigurationResponseDto>> UpdateTenantConfigurationAsync(long tenantId, UpdateTenantConfigurationRequestDto request);
    /// <summary>
    /// Enabling and disabling share one call, and the request's flag picks which.
    /// </summary>
    Task<Response<bool>> EnableDisableModuleAsync(long tenantId, EnableDisableModuleRequestDto request);
    Task<Response<List<ModuleInfoDto>>> GetTenantModulesAsync(long tenantId);
    Task<Response<bool>> EnableDisableScreenAsync(long tenantId, EnableDisableScreenRequestDto request);
    Task<Response<List<ScreenInfoDto>>> GetTenantScreensAsync(long tenantId);
    Task<Response<bool>> EnableTenantAsync(long tenantId);
    Task<Response<bool>> DisableTenantAsync(long tenantId);
    /// <summary>
    /// In TenantConfigurationService a null tenantId means the current user's tenant.
    /// </summary>
    Task<Response<GetThemeConfigurationResponseDto>> GetThemeConfigurationAsync(long? tenantId);
    Task<Response<UpdateThemeConfigurationResponseDto>> UpdateThemeConfigurationAsync(long? tenantId, UpdateThemeConfigurationRequestDto request);
    Task<Response<GetTenantConfigurationResponseDto>> UpdateTenantSmtpSettingsAsync(long tenantId, UpdateTenantSmtpSettingsRequestDto request);
}
