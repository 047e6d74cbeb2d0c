/*
 * Reads and changes one tenant's settings: general configuration, SMTP, theme, startup info and
 * which catalogue modules and screens it uses. Find loads the tenant by id, Map copies its fields
 * into a response and adds TenantId, and Update copies a request onto the loaded tenant and saves
 * it. Module and screen switches live in TenantModules and TenantScreens rows that record an
 * override, so anything without a row counts as enabled. Activation is handed to ITenantService.
 */
using Mapster;
using Microsoft.EntityFrameworkCore;
using PribeVik.Application.Iam.Interfaces;
using PribeVik.Application.Ten.Interfaces;
using PribeVik.Application.Ten.Services.Dtos;
using PribeVik.Common.Models.Responses;
using PribeVik.Domain.Ten;
using PribeVik.Infrastructure.Persistence;

namespace PribeVik.Application.Ten.Services.TenantConfigurations;

public class TenantConfigurationService(ApplicationDbContext db, ICurrentUserService currentUser, ITenantService tenants) : ITenantConfigurationService
{
    private const string NotFound = "Tenant not found";

    /// <summary>
    /// Adapt copies same-named members, but the tenant exposes its key as Id, so TenantId is set by
    /// reflection afterwards; every T used here must have a writable long TenantId property, or
    /// SetValue fails.
    /// </summary>
    private static T Map<T>(Tenant tenant) where T : class
    {
        var dto = tenant.Adapt<T>();
        typeof(T).GetProperty("TenantId").SetValue(dto, tenant.Id);
        return dto;
    }

    /// <summary>
    /// Turns a missing tenant into the not-found failure, so the getter and both updaters answer
    /// alike.
    /// </summary>
    private static Response<GetTenantConfigurationResponseDto> Configuration(Tenant tenant, string message) =>
        tenant == null ? Response<GetTenantConfigurationResponseDto>.Failure(NotFound) : Response<GetTenantConfigurationResponseDto>.Success(Map<GetTenantConfigurationResponseDto>(tenant), message);

    private Task<Tenant> Find(long id) => db.Tenants.FirstOrDefaultAsync(t => t.Id == id);

    private async Task<Response<GetTenantConfigurationResponseDto>> Update<T>(long tenantId, T request, string message)
    {
        var tenant = await Find(tenantId);
        if (tenant == null) return Response<GetTenantConfigurationResponseDto>.Failure(NotFound);
        // Copies the request's matching properties onto the loaded tenant; the reply is built from
        // that same object after saving, so it shows the new values without a reload.
        request.Adapt(tenant);
        await db.SaveChangesAsync();
        return Configuration(tenant, message);
    }

    public async Task<Response<GetTenantConfigurationResponseDto>> GetTenantConfigurationAsync(long tenantId) =>
        Configuration(await Find(tenantId), "Tenant configuration retrieved successfully");

    public Task<Response<GetTenantConfigurationResponseDto>> UpdateTenantConfigurationAsync(long tenantId, UpdateTenantConfigurationRequestDto request) =>
        Update(tenantId, request, "Tenant configuration updated successfully");

    public Task<Response<GetTenantConfigurationResponseDto>> UpdateTenantSmtpSettingsAsync(long tenantId, UpdateTenantSmtpSettingsRequestDto request) =>
        Update(tenantId, request, "SMTP settings updated successfully");

    public async Task<Response<GetTenantStartupInfoResponseDto>> GetTenantStartupInfoByDomainAsync(string domain)
    {
        // Matches on domain only and does not require the tenant to be active; IsActive is
        // reported in the result instead.
        var tenant = await db.Tenants.FirstOrDefaultAsync(t => t.Domain == domain);
        if (tenant == null) return Response<GetTenantStartupInfoResponseDto>.Failure(NotFound);
        var info = Map<GetTenantStartupInfoResponseDto>(tenant);
        info.Theme = Map<GetThemeConfigurationResponseDto>(tenant);
        // Reuses GetTenantModulesAsync, which looks the tenant up again by id, and keeps only the
        // codes of enabled modules, in display order.
        info.EnabledModules = (await GetTenantModulesAsync(tenant.Id)).Result.Where(m => m.IsEnabled).Select(m => m.Code).ToList();
        return Response<GetTenantStartupInfoResponseDto>.Success(info, "Tenant startup info retrieved successfully");
    }

    public async Task<Response<bool>> EnableDisableModuleAsync(long tenantId, EnableDisableModuleRequestDto request)
    {
        if (await Find(tenantId) == null) return Response<bool>.Failure(NotFound);
        // Only existence is checked, so an inactive catalogue module can still get a tenant row.
        if (!await db.Modules.AnyAsync(m => m.Id == request.ModuleId)) return Response<bool>.Failure("Module not found");
        var row = await db.TenantModules.FirstOrDefaultAsync(x => x.TenantId == tenantId && x.ModuleId == request.ModuleId);
        // Upsert: the first switch for a tenant and module adds a row, and later switches change
        // that same row, so repeated calls never duplicate it.
        if (row == null) db.TenantModules.Add(row = new TenantModule { TenantId = tenantId, ModuleId = request.ModuleId });
        row.IsEnabled = request.IsEnabled;
        await db.SaveChangesAsync();
        return Response<bool>.Success(true, request.IsEnabled ? "Module enabled successfully" : "Module disabled successfully");
    }

    public async Task<Response<bool>> EnableDisableScreenAsync(long tenantId, EnableDisableScreenRequestDto request)
    {
        if (await Find(tenantId) == null) return Response<bool>.Failure(NotFound);
        if (!await db.Screens.AnyAsync(s => s.Id == request.ScreenId)) return Response<bool>.Failure("Screen not found");
        var row = await db.TenantScreens.FirstOrDefaultAsync(x => x.TenantId == tenantId && x.ScreenId == request.ScreenId);
        // Same upsert as for modules, keyed on tenant and screen.
        if (row == null) db.TenantScreens.Add(row = new TenantScreen { TenantId = tenantId, ScreenId = request.ScreenId });
        row.IsEnabled = request.IsEnabled;
        await db.SaveChangesAsync();
        return Response<bool>.Success(true, request.IsEnabled ? "Screen enabled successfully" : "Screen disabled successfully");
    }

    public async Task<Response<List<ModuleInfoDto>>> GetTenantModulesAsync(long tenantId) => await Find(tenantId) == null ? Response<List<ModuleInfoDto>>.Failure(NotFound) :
        Response<List<ModuleInfoDto>>.Success(await db.Modules.Where(m => m.IsActive).OrderBy(m => m.DisplayOrder)
            .Select(m => new ModuleInfoDto { ModuleId = m.Id, Name = m.Name, Code = m.Code,
                IsEnabled = !db.TenantModules.Any(x => x.TenantId == tenantId && x.ModuleId == m.Id && !x.IsEnabled) })
            .ToListAsync(), "Tenant modules retrieved successfully");

    public async Task<Response<List<ScreenInfoDto>>> GetTenantScreensAsync(long tenantId) => await Find(tenantId) == null ? Response<List<ScreenInfoDto>>.Failure(NotFound) :
        Response<List<ScreenInfoDto>>.Success(await db.Screens.Where(s => s.IsActive).OrderBy(s => s.DisplayOrder)
            .Select(s => new ScreenInfoDto { ScreenId = s.Id, ModuleId = s.ModuleId, Name = s.Name, Code = s.Code, Route = s.Route,
                IsEnabled = !db.TenantScreens.Any(x => x.TenantId == tenantId && x.ScreenId == s.Id && !x.IsEnabled) })
            .ToListAsync(), "Tenant screens retrieved successfully");

    public Task<Response<bool>> EnableTenantAsync(long tenantId) => tenants.ActivateTenantAsync(tenantId);

    public Task<Response<bool>> DisableTenantAsync(long tenantId) => tenants.DeactivateTenantAsync(tenantId);

    public async Task<Response<GetThemeConfigurationResponseDto>> GetThemeConfigurationAsync(long? tenantId)
    {
        // A null tenantId falls back to the current user's tenant.
        var tenant = await Find(tenantId ?? currentUser.TenantId);
        return tenant == null ? Response<GetThemeConfigurationResponseDto>.Failure(NotFound)
            : Response<GetThemeConfigurationResponseDto>.Success(Map<GetThemeConfigurationResponseDto>(tenant), "Theme configuration retrieved successfully");
    }

    public async Task<Response<UpdateThemeConfigurationResponseDto>> UpdateThemeConfigurationAsync(long? tenantId, UpdateThemeConfigurationRequestDto request)
    {
        var tenant = await Find(tenantId ?? currentUser.TenantId);
        if (tenant == null) return Response<UpdateThemeConfigurationResponseDto>.Failure(NotFound);
        // Copies colours and logo URL onto the tenant and saves; the reply maps the same updated
        // object.
        request.Adapt(tenant);
        await db.SaveChangesAsync();
        return Response<UpdateThemeConfigurationResponseDto>.Success(Map<UpdateThemeConfigurationResponseDto>(tenant), "Theme configuration updated successfully");
    }
}
