/*
 * Request and response shapes for tenant configuration, theme, SMTP, startup info and module or
 * screen switching. Response types inherit the matching request fields and add the tenant id and
 * read-only details, so a field added to a request type also appears in its response.
 */
namespace PribeVik.Application.Ten.Services.Dtos;

public class UpdateTenantConfigurationRequestDto
{
    public string Name { get; set; }
    public string TimeZone { get; set; }
    public string Currency { get; set; }
    public string DateFormat { get; set; }
}

/// <summary>
/// Carries the SMTP settings back without the password that UpdateTenantSmtpSettingsRequestDto
/// accepts.
/// </summary>
public class GetTenantConfigurationResponseDto : UpdateTenantConfigurationRequestDto
{
    public long TenantId { get; set; }
    public string Code { get; set; }
    public string Domain { get; set; }
    public bool IsActive { get; set; }
    public string PrimaryColor { get; set; }
    public string SecondaryColor { get; set; }
    public string LogoUrl { get; set; }
    public string SmtpHost { get; set; }
    public int? SmtpPort { get; set; }
    public string SmtpUsername { get; set; }
    public string SmtpFromEmail { get; set; }
    public bool SmtpEnableSsl { get; set; }
}

public class UpdateTenantSmtpSettingsRequestDto
{
    public string SmtpHost { get; set; }
    public int? SmtpPort { get; set; }
    public string SmtpUsername { get; set; }
    public string SmtpPassword { get; set; }
    public string SmtpFromEmail { get; set; }
    public bool SmtpEnableSsl { get; set; }
}

public class UpdateThemeConfigurationRequestDto
{
    public string PrimaryColor { get; set; }
    public string SecondaryColor { get; set; }
    public string LogoUrl { get; set; }
}

public class GetThemeConfigurationResponseDto : UpdateThemeConfigurationRequestDto
{
    /// <summary>
    /// TenantConfigurationService fills TenantId by reflection from the tenant's Id, because the
    /// mapper only copies same-named members.
    /// </summary>
    public long TenantId { get; set; }
}

public class UpdateThemeConfigurationResponseDto : GetThemeConfigurationResponseDto;

public class GetTenantStartupInfoResponseDto
{
    public long TenantId { get; set; }
    public string Name { get; set; }
    public string Code { get; set; }
    public string Domain { get; set; }
    public bool IsActive { get; set; }
    public GetThemeConfigurationResponseDto Theme { get; set; }
    /// <summary>
    /// Holds module codes, not ids, for modules that are active and not switched off for the
    /// tenant.
    /// </summary>
    public List<string> EnabledModules { get; set; }
}

public class EnableDisableModuleRequestDto
{
    public long ModuleId { get; set; }
    /// <summary>
    /// false stores an explicit disabled row; true re-enables an existing row or stores a new
    /// enabled one.
    /// </summary>
    public bool IsEnabled { get; set; }
}

public class EnableDisableScreenRequestDto
{
    public long ScreenId { get; set; }
    public bool IsEnabled { get; set; }
}

public class ModuleInfoDto
{
    public long ModuleId { get; set; }
    public string Name { get; set; }
    public string Code { get; set; }
    /// <summary>
    /// True unless the tenant has a stored row with IsEnabled false; modules with no row count as
    /// enabled.
    /// </summary>
    public bool IsEnabled { get; set; }
}

public class ScreenInfoDto
{
    public long ScreenId { get; set; }
    public long ModuleId { get; set; }
    public string Name { get; set; }
    public string Code { get; set; }
    public string Route { get; set; }
    public bool IsEnabled { get; set; }
}
