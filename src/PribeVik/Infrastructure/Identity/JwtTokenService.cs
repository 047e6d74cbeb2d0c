/*
 * Issues HMAC-SHA256 signed JWTs that carry the user's id, e-mail, full name, chosen tenant and
 * role names in that tenant. SignInAsync saves the login time, reads the roles through
 * RoleNamesAsync and builds the token with CreateToken. CurrentUserService reads the TenantId
 * claim back. The key, issuer, audience and lifetime come from the Jwt configuration section.
 */
using System.IdentityModel.Tokens.Jwt;
using System.Security.Claims;
using System.Text;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Configuration;
using Microsoft.IdentityModel.Tokens;
using PribeVik.Application.Iam.Services.Accounts.Dto;
using PribeVik.Domain.Iam;
using PribeVik.Infrastructure.Persistence;

namespace PribeVik.Infrastructure.Identity;

public class JwtTokenService(IConfiguration configuration, ApplicationDbContext db)
{
    /// <summary>
    /// The claim type shared with CurrentUserService.TenantId; both sides must use this constant
    /// for the tenant to be read back.
    /// </summary>
    public const string TenantIdClaim = "TenantId";

    /// <summary>
    /// Stamps the user's sign-in and answers with a token for that tenant, holding his roles there.
    /// </summary>
    public async Task<AuthenticationResponseDto> SignInAsync(User user, long tenantId)
    {
        user.LastLoginAt = DateTime.UtcNow;
        // Goes through ApplicationDbContext.SaveChangesAsync, so if the user is tracked the login
        // stamp also gets UpdatedAt and an Updated audit row.
        await db.SaveChangesAsync();
        var roles = await RoleNamesAsync(user.Id, tenantId);
        var (token, expiresAt) = CreateToken(user, tenantId, roles);
        // FullName is trimmed so that a missing first or last name leaves no stray space, e.g.
        // "Admin " becomes "Admin".
        return new AuthenticationResponseDto
        {
            Token = token, ExpiresAt = expiresAt, UserId = user.Id, TenantId = tenantId, Email = user.Email,
            FullName = $"{user.FirstName} {user.LastName}".Trim(), Roles = roles
        };
    }

    // A user who switched tenant keeps his roles of each tenant apart, so the tenant filter is replaced here.
    public Task<List<string>> RoleNamesAsync(long userId, long tenantId) =>
        db.UserRoles.IgnoreQueryFilters().Where(r => r.UserId == userId && r.TenantId == tenantId && !r.IsDeleted).Select(r => r.Role.Name).ToListAsync();

    public (string Token, DateTime ExpiresAt) CreateToken(User user, long tenantId, IEnumerable<string> roles)
    {
        var jwt = configuration.GetSection("Jwt");
        // The lifetime defaults to 60 minutes; with ExpiryMinutes set to 30, a token made at 10:00
        // UTC expires at 10:30 UTC.
        var expiresAt = DateTime.UtcNow.AddMinutes(jwt.GetValue("ExpiryMinutes", 60));
        var claims = new List<Claim>
        {
            new(ClaimTypes.NameIdentifier, user.Id.ToString()),
            new(ClaimTypes.Email, user.Email ?? ""),
            new(ClaimTypes.Name, $"{user.FirstName} {user.LastName}".Trim()),
            new(TenantIdClaim, tenantId.ToString())
        };
        // One role claim per role name, so role checks see each role the user holds in this
        // tenant.
        claims.AddRange(roles.Select(r => new Claim(ClaimTypes.Role, r)));
        // The Jwt:Key string, encoded as UTF-8, is the symmetric signing key.
        var credentials = new SigningCredentials(new SymmetricSecurityKey(Encoding.UTF8.GetBytes(jwt["Key"])), SecurityAlgorithms.HmacSha256);
        var token = new JwtSecurityToken(jwt["Issuer"], jwt["Audience"], claims, expires: expiresAt, signingCredentials: credentials);
        return (new JwtSecurityTokenHandler().WriteToken(token), expiresAt);
    }
}
