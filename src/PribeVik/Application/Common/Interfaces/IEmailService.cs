/*
 * Declares sending one email with a recipient, subject and body.
 */
namespace PribeVik.Application.Common.Interfaces;

public interface IEmailService
{
    Task SendAsync(string to, string subject, string body);
}
