/*
 * Reads the signed-in user's id, tenant, e-mail and name from the claims of the current HTTP
 * request; with no request or no claim the ids come back as 0 and the strings as null.
 */
using System.Security.Claims;
using Microsoft.AspNetCore.Http;
using PribeVik.Application.Iam.Interfaces;

namespace PribeVik.Infrastructure.Identity;

public class CurrentUserService(IHttpContextAccessor httpContextAccessor) : ICurrentUserService
{
    private HttpContext Context => httpContextAccessor.HttpContext;
    private string Claim(string type) => Context?.User?.FindFirstValue(type);

    public long UserId => long.TryParse(Claim(ClaimTypes.NameIdentifier), out var id) ? id : 0;

    /// <summary>
    /// An authenticated user without a parseable TenantId claim gets 0; the X-Tenant-Id header is
    /// read only when the request is not authenticated.
    /// </summary>
    public long TenantId => long.TryParse(Claim(JwtTokenService.TenantIdClaim), out var id) ? id
        : Context?.User?.Identity?.IsAuthenticated != true && long.TryParse(Context?.Request.Headers["X-Tenant-Id"], out id) ? id : 0;

    public string Email => Claim(ClaimTypes.Email);
    public string FullName => Claim(ClaimTypes.Name);
}
