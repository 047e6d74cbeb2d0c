/*
 * Signs users in with tokens from Google, Facebook or Microsoft, and links or unlinks provider
 * accounts. Each sign-in sends the token to a provider endpoint read from configuration. The
 * service then reads an id and an email from the JSON reply, resolves the tenant by domain, and
 * finds a user in that tenant first by an existing link and then by email. A JWT is issued for
 * that user.
 */
using System.Net.Http.Headers;
using System.Text.Json.Nodes;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Configuration;
using PribeVik.Application.Iam.Interfaces;
using PribeVik.Application.Iam.Services.Accounts.Dto;
using PribeVik.Common.Models.Responses;
using PribeVik.Domain.Iam;
using PribeVik.Infrastructure.Identity;
using PribeVik.Infrastructure.Persistence;

namespace PribeVik.Application.Iam.Services.ExternalAuth;

public class ExternalAuthService(ApplicationDbContext db, IHttpClientFactory httpClientFactory, IConfiguration configuration,
    JwtTokenService jwt, ICurrentUserService currentUser) : IExternalAuthService
{
    /// <summary>
    /// The accepted provider names in the casing that is stored.
    /// </summary>
    private static readonly string[] Providers = ["Google", "Facebook", "Microsoft"];
    /// <summary>
    /// Matches a name regardless of case and returns the stored casing. "google" gives "Google",
    /// and an unknown name gives null.
    /// </summary>
    private static string Provider(string name) => Providers.FirstOrDefault(p => p.Equals(name, StringComparison.OrdinalIgnoreCase));
    /// <summary>
    /// Reads the endpoint from configuration keys such as "ExternalAuth:Google".
    /// </summary>
    private string Url(string provider) => configuration[$"ExternalAuth:{provider}"];

    /// <summary>
    /// The token is URL-escaped into the query string, and a null token becomes an empty value.
    /// </summary>
    public Task<Response<AuthenticationResponseDto>> AuthenticateWithGoogleAsync(string token, string domain) =>
        SignInAsync("Google", new(HttpMethod.Get, $"{Url("Google")}?id_token={Uri.EscapeDataString(token ?? "")}"), domain);

    public Task<Response<AuthenticationResponseDto>> AuthenticateWithFacebookAsync(string token, string domain) =>
        SignInAsync("Facebook", new(HttpMethod.Get, $"{Url("Facebook")}?fields=id,email&access_token={Uri.EscapeDataString(token ?? "")}"), domain);

    /// <summary>
    /// Microsoft gets the token as a bearer Authorization header instead of in the query string.
    /// </summary>
    public Task<Response<AuthenticationResponseDto>> AuthenticateWithMicrosoftAsync(string token, string domain) =>
        SignInAsync("Microsoft", new(HttpMethod.Get, Url("Microsoft")) { Headers = { Authorization = new AuthenticationHeaderValue("Bearer", token) } }, domain);

    /// <summary>
    /// Any non-success status ends the sign-in before the body is read. The tenant checks come
    /// before the user lookup, so an unknown or inactive tenant never reaches a user query.
    /// </summary>
    private async Task<Response<AuthenticationResponseDto>> SignInAsync(string provider, HttpRequestMessage request, string domain)
    {
        using var response = await httpClientFactory.CreateClient().SendAsync(request);
        if (!response.IsSuccessStatusCode) return Response<AuthenticationResponseDto>.Failure($"{provider} refused the token");
        var info = JsonNode.Parse(await response.Content.ReadAsStringAsync());
        // Uses "sub" when present and otherwise "id", covering either field name in the provider
        // reply.
        var providerId = (string)(info["sub"] ?? info["id"]);
        // Uses "email" when present and otherwise "mail".
        var email = (string)(info["email"] ?? info["mail"]);

        var tenant = await db.Tenants.FirstOrDefaultAsync(t => t.Domain == domain);
        if (tenant == null) return Response<AuthenticationResponseDto>.Failure("Tenant not found");
        if (!tenant.IsActive) return Response<AuthenticationResponseDto>.Failure("Tenant is inactive");

        // An existing provider link within the tenant wins. Otherwise the user is matched by email
        // without regard to case, with a null email compared as "".
        var user = await db.UserExternalLogins.Where(l => l.Provider == provider && l.ProviderId == providerId && l.User.TenantId == tenant.Id).Select(l => l.User).FirstOrDefaultAsync()
            ?? await db.Users.FirstOrDefaultAsync(u => u.TenantId == tenant.Id && u.Email.ToLower() == (email ?? "").ToLower());
        if (user == null) return Response<AuthenticationResponseDto>.Failure("No user found for this account");
        if (!user.IsActive) return Response<AuthenticationResponseDto>.Failure("User is inactive");
        // The first sign-in through a provider records a link on the context. A user already
        // linked to that provider keeps the existing link.
        if (!await db.UserExternalLogins.AnyAsync(l => l.UserId == user.Id && l.Provider == provider))
            db.UserExternalLogins.Add(new UserExternalLogin { UserId = user.Id, Provider = provider, ProviderId = providerId });
        return Response<AuthenticationResponseDto>.Success(await jwt.SignInAsync(user, tenant.Id), "Signed in successfully");
    }

    public async Task<Response<bool>> LinkExternalAccountAsync(long userId, string provider, string providerId)
    {
        // Callers may only change links on their own account.
        if (userId != currentUser.UserId) return Response<bool>.Failure("You can only change your own external accounts");
        provider = Provider(provider);
        if (provider == null) return Response<bool>.Failure("Provider must be Google, Facebook or Microsoft");
        if (!await db.Users.AnyAsync(u => u.Id == userId)) return Response<bool>.Failure("User not found");
        // Rejected if this user already has a link for the provider, or if any user already holds
        // this provider id.
        if (await db.UserExternalLogins.AnyAsync(l => l.Provider == provider && (l.UserId == userId || l.ProviderId == providerId)))
            return Response<bool>.Failure("External account already linked");
        db.UserExternalLogins.Add(new UserExternalLogin { UserId = userId, Provider = provider, ProviderId = providerId });
        await db.SaveChangesAsync();
        return Response<bool>.Success(true, "External account linked successfully");
    }

    public async Task<Response<bool>> UnlinkExternalAccountAsync(long userId, string provider)
    {
        if (userId != currentUser.UserId) return Response<bool>.Failure("You can only change your own external accounts");
        // The provider name is normalized inside the query, so "google" finds a "Google" link.
        var login = await db.UserExternalLogins.FirstOrDefaultAsync(l => l.UserId == userId && l.Provider == Provider(provider));
        if (login == null) return Response<bool>.Failure("External account not found");
        db.UserExternalLogins.Remove(login);
        await db.SaveChangesAsync();
        return Response<bool>.Success(true, "External account unlinked successfully");
    }
}
