/*
 * The caller's identity. AccountService treats a TenantId of 0 as "no tenant filter".
 */
namespace PribeVik.Application.Iam.Interfaces;

public interface ICurrentUserService
{
    long UserId { get; }
    long TenantId { get; }
    string Email { get; }
    string FullName { get; }
}
