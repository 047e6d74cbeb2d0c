/*
 * Lets clients sign in with a Google, Facebook or Microsoft token and link or unlink external
 * accounts for a user. Each action passes fields from the request body straight to the injected
 * external auth service and returns the service's Response envelope with status 200, whatever that
 * envelope holds. The three sign-in routes carry no Authorize attribute. Link and unlink require
 * an authenticated caller but take the target user id from the body.
 */
using System;
using System.Threading.Tasks;
using PribeVik.Application.Iam.Interfaces;
using PribeVik.Application.Iam.Services.Accounts.Dto;
using PribeVik.Common.Models.Responses;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;

namespace PribeVik.WebAPI.Controllers.Iam;

[Route("api/external-auth")]
[ApiController]
public class ExternalAuthController : BaseController<ExternalAuthController>
{
    private readonly IExternalAuthService _externalAuthService;

    public ExternalAuthController(IExternalAuthService externalAuthService)
    {
        _externalAuthService = externalAuthService;
    }

    /// <summary>
    /// Reachable without authentication because neither the class nor this action has Authorize;
    /// the other sign-in routes follow the same path with a different service method.
    /// </summary>
    [HttpPost("google")]
    public async Task<ActionResult<Response<AuthenticationResponseDto>>> AuthenticateWithGoogle([FromBody] ExternalAuthRequest request)
    {
        // Token and Domain are forwarded unchecked, so a body that omits them passes null.
        var response = await _externalAuthService.AuthenticateWithGoogleAsync(request.Token, request.Domain);
        return Ok(response);
    }

    [HttpPost("facebook")]
    public async Task<ActionResult<Response<AuthenticationResponseDto>>> AuthenticateWithFacebook([FromBody] ExternalAuthRequest request)
    {
        var response = await _externalAuthService.AuthenticateWithFacebookAsync(request.Token, request.Domain);
        return Ok(response);
    }

    [HttpPost("microsoft")]
    public async Task<ActionResult<Response<AuthenticationResponseDto>>> AuthenticateWithMicrosoft([FromBody] ExternalAuthRequest request)
    {
        var response = await _externalAuthService.AuthenticateWithMicrosoftAsync(request.Token, request.Domain);
        return Ok(response);
    }

    /// <summary>
    /// Needs an authenticated caller, but UserId, Provider and ProviderId all come from the body,
    /// not from the caller's claims.
    /// </summary>
    [Authorize]
    [HttpPost("link")]
    public async Task<ActionResult<Response<bool>>> LinkExternalAccount([FromBody] LinkExternalAccountRequest request)
    {
        var response = await _externalAuthService.LinkExternalAccountAsync(request.UserId, request.Provider, request.ProviderId);
        return Ok(response);
    }

    [Authorize]
    [HttpPost("unlink")]
    public async Task<ActionResult<Response<bool>>> UnlinkExternalAccount([FromBody] UnlinkExternalAccountRequest request)
    {
        var response = await _externalAuthService.UnlinkExternalAccountAsync(request.UserId, request.Provider);
        return Ok(response);
    }
}

/// <summary>
/// Shared body for all three provider sign-in routes; the route, not a field, selects the provider.
/// </summary>
public class ExternalAuthRequest
{
    public string Token { get; set; }
    public string Domain { get; set; }
}

public class LinkExternalAccountRequest
{
    public long UserId { get; set; }
    public string Provider { get; set; }
    public string ProviderId { get; set; }
}

public class UnlinkExternalAccountRequest
{
    public long UserId { get; set; }
    public string Provider { get; set; }
}
