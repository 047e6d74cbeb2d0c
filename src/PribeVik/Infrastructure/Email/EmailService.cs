/*
 * Sends a plain e-mail over SMTP, through the current tenant's own server when that tenant has a
 * host set and through the Smtp configuration section otherwise. The tenant is looked up through
 * ApplicationDbContext, so the choice depends on its CurrentTenantId.
 */
using System.Net;
using System.Net.Mail;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Configuration;
using PribeVik.Application.Common.Interfaces;
using PribeVik.Infrastructure.Persistence;

namespace PribeVik.Infrastructure.Email;

public class EmailService(ApplicationDbContext db, IConfiguration configuration) : IEmailService
{
    public async Task SendAsync(string to, string subject, string body)
    {
        var smtp = configuration.GetSection("Smtp");
        var tenant = await db.Tenants.FirstOrDefaultAsync(t => t.Id == db.CurrentTenantId && t.SmtpHost != null && t.SmtpHost != "");
        using var client = tenant != null
            ? new SmtpClient(tenant.SmtpHost, tenant.SmtpPort ?? 25) { EnableSsl = tenant.SmtpEnableSsl }
            : new SmtpClient(smtp["Host"], smtp.GetValue("Port", 25)) { EnableSsl = smtp.GetValue<bool>("EnableSsl") };
        // The credentials come from the same source as the host and are never mixed; with an empty
        // username the client sends no credentials.
        var (username, password) = tenant != null ? (tenant.SmtpUsername, tenant.SmtpPassword) : (smtp["Username"], smtp["Password"]);
        if (!string.IsNullOrEmpty(username))
            client.Credentials = new NetworkCredential(username, password);
        // Falls back to Smtp:From when no tenant was found or its SmtpFromEmail is null.
        var from = tenant?.SmtpFromEmail ?? smtp["From"];
        await client.SendMailAsync(new MailMessage(from, to, subject, body));
    }
}
