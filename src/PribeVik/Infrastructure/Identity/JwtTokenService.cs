using System.IdentityModel.Tokens.Jwt;
using System.Security.Claims;
using System.Text;
using Microsoft.Extensions.Configuration;
using Microsoft.IdentityModel.Tokens;
using PribeVik.Domain.Iam;

namespace PribeVik.Infrastructure.Identity;

public class JwtTokenService(IConfiguration configuration)
{
    public const string TenantIdClaim = "TenantId";

    public (string Token, DateTime ExpiresAt) CreateToken(User user, long tenantId, IEnumerable<string> roles)
    {
        var jwt = configuration.GetSection("Jwt");
        var expiresAt = DateTime.UtcNow.AddMinutes(jwt.GetValue("ExpiryMinutes", 60));
        var claims = new List<Claim>
        {
            new(ClaimTypes.NameIdentifier, user.Id.ToString()),
            new(ClaimTypes.Email, user.Email ?? ""),
            new(ClaimTypes.Name, $"{user.FirstName} {user.LastName}".Trim()),
            new(TenantIdClaim, tenantId.ToString())
        };
        claims.AddRange(roles.Select(r => new Claim(ClaimTypes.Role, r)));
        var credentials = new SigningCredentials(new SymmetricSecurityKey(Encoding.UTF8.GetBytes(jwt["Key"])), SecurityAlgorithms.HmacSha256);
        var token = new JwtSecurityToken(jwt["Issuer"], jwt["Audience"], claims, expires: expiresAt, signingCredentials: credentials);
        return (new JwtSecurityTokenHandler().WriteToken(token), expiresAt);
    }
}
