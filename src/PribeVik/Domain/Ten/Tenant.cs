/*
 * Tenant record with identity, regional and display settings, plus optional SMTP settings that
 * EmailService uses in place of the configured defaults.
 */
using PribeVik.Domain.Common;

namespace PribeVik.Domain.Ten;

public class Tenant : BaseEntity
{
    public string Name { get; set; }
    public string Code { get; set; }
    public string Domain { get; set; }
    public string Email { get; set; }
    public string Phone { get; set; }
    public bool IsActive { get; set; }
    public string TimeZone { get; set; }
    public string Currency { get; set; }
    public string DateFormat { get; set; }
    public string PrimaryColor { get; set; }
    public string SecondaryColor { get; set; }
    public string LogoUrl { get; set; }
    /// <summary>
    /// EmailService uses this tenant's SMTP settings only when SmtpHost is non-null and non-empty,
    /// and a null SmtpPort then becomes 25.
    /// </summary>
    public string SmtpHost { get; set; }
    public int? SmtpPort { get; set; }
    public string SmtpUsername { get; set; }
    public string SmtpPassword { get; set; }
    public string SmtpFromEmail { get; set; }
    public bool SmtpEnableSsl { get; set; }
}
