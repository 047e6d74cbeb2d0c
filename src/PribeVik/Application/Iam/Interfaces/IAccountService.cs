/*
 * Contract for user accounts within a tenant. It covers sign-in, self-service profile and password
 * flows, and admin management of users, their roles, comments, status and exports. AccountService
 * implements it using the current user and tenant from ICurrentUserService. Results come wrapped
 * in Response, with a message on success and an error text on failure.
 */
using PribeVik.Application.Iam.Services.Accounts.Dto;
using PribeVik.Common.Models.Responses;

namespace PribeVik.Application.Iam.Interfaces;

public interface IAccountService
{
    /// <summary>
    /// Id 0 creates a user and e-mails a verification token; any other Id updates that user in the
    /// caller's tenant.
    /// </summary>
    Task<Response<long>> CreateUpdateUser(RegistrationRequestDto request);
    Task<Response<AuthenticationResponseDto>> LoginAsync(AuthenticationRequestDto request);
    Task<Response<GetUserDetailsResponseDto>> GetUserDetails();
    Task<Response<GetProfileSettingsDto>> GetProfileSettings();
    Task<Response<GetProfileSettingsDto>> UpdateProfileSettings(UpdateUserRequestDto request);
    Task<Response<bool>> ChangePassword(PasswordResetRequestDto request);
    Task<Response<bool>> ForgotPassword(ForgotPasswordRequestDto request);
    Task<Response<bool>> ResetPassword(ResetPasswordRequestDto request);
    Task<Response<bool>> VerifyEmail(VerifyEmailRequestDto request);
    Task<Response<ResponseListDto<GetUserListingResponseDto>>> GetUsers(GetUserListingRequestDto request);
    Task<Response<UserLookupDto>> GetUserLookupsAsync();
    Task<Response<RegistrationRequestDto>> GetUserDetailsByUserId(long userId);
    /// <summary>
    /// Only sets active status and adds one role to each user; it never removes roles.
    /// </summary>
    Task<Response<bool>> BulkUpdateUsersAsync(BulkUpdateUsersRequestDto request);
    /// <summary>
    /// The export format selects Excel or PDF, and any other value falls back to CSV.
    /// </summary>
    Task<Response<byte[]>> ExportUsersAsync(ExportUsersRequestDto request);
    Task<Response<bool>> DeleteUser(long userId);
    Task<Response<GetUserProfileAccessResponseDto>> GetUserProfileAccessAsync(long userId);
    Task<Response<ResponseListDto<GetUserActivityResponseDto>>> GetUserActivityAsync(GetUserActivityRequestDto request);
    Task<Response<bool>> ChangeUserStatusAsync(ChangeUserStatusRequestDto request);
    Task<Response<GetUserCommentResponseDto>> AddUserCommentAsync(AddUserCommentRequestDto request);
    Task<Response<ResponseListDto<GetUserCommentResponseDto>>> GetUserCommentsAsync(long userId);
    Task<Response<GetUserShareLinkResponseDto>> GetUserShareLinkAsync(long userId, bool readOnly);
    Task<Response<bool>> ActivateDeactivateUser(long userId);
    Task<Response<bool>> AssignRoleToUserAsync(long userId, long roleId);
    Task<Response<bool>> RemoveRoleFromUserAsync(long userId, long roleId);
    Task<Response<List<RoleLookupDto>>> GetUserRolesByUserIdAsync(long userId);
}
