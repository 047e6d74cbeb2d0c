/*
 * Contract for sign-in with tokens from Google, Facebook or Microsoft. Each takes a domain and
 * returns the same AuthenticationResponseDto as password login. It also links an external provider
 * id to a user and unlinks it.
 */
using PribeVik.Application.Iam.Services.Accounts.Dto;
using PribeVik.Common.Models.Responses;

namespace PribeVik.Application.Iam.Interfaces;

public interface IExternalAuthService
{
    Task<Response<AuthenticationResponseDto>> AuthenticateWithGoogleAsync(string token, string domain);
    Task<Response<AuthenticationResponseDto>> AuthenticateWithFacebookAsync(string token, string domain);
    Task<Response<AuthenticationResponseDto>> AuthenticateWithMicrosoftAsync(string token, string domain);
    Task<Response<bool>> LinkExternalAccountAsync(long userId, string provider, string providerId);
    Task<Response<bool>> UnlinkExternalAccountAsync(long userId, string provider);
}
