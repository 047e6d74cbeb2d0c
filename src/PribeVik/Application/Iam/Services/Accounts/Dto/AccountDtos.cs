/*
 * Request and response shapes for account work: registration, sign-in, profile reads and edits,
 * password change and reset, email verification, user listing and export, bulk edits, screen
 * access, activity, comments and share links. Several types extend others to reuse fields. Paged
 * requests inherit paging and a keyword from PagedRequestDto, and export requests add a format to
 * the listing filters. The listing row turns its role names into one display string and keeps the
 * raw list out of JSON.
 */
using System.Text.Json.Serialization;
using Microsoft.AspNetCore.Http;
using PribeVik.Common.Models;

namespace PribeVik.Application.Iam.Services.Accounts.Dto;

public class RegistrationRequestDto
{
    public long Id { get; set; }
    public string FirstName { get; set; }
    public string LastName { get; set; }
    public string Email { get; set; }
    public string PhoneNumber { get; set; }
    public string Password { get; set; }
    public List<long> RoleIds { get; set; }
}

public class AuthenticationRequestDto
{
    public string Email { get; set; }
    public string Password { get; set; }
}

public class AuthenticationResponseDto
{
    public string Token { get; set; }
    public DateTime ExpiresAt { get; set; }
    public long UserId { get; set; }
    public long TenantId { get; set; }
    public string Email { get; set; }
    public string FullName { get; set; }
    public List<string> Roles { get; set; }
}

public class GetProfileSettingsDto
{
    public long Id { get; set; }
    public string FirstName { get; set; }
    public string LastName { get; set; }
    public string Email { get; set; }
    public string PhoneNumber { get; set; }
    public string ProfileImageUrl { get; set; }
}

/// <summary>
/// Inherits every profile-settings field and adds the tenant, the account state flags, the last
/// sign-in time and the role names.
/// </summary>
public class GetUserDetailsResponseDto : GetProfileSettingsDto
{
    public long TenantId { get; set; }
    public bool IsActive { get; set; }
    public bool EmailConfirmed { get; set; }
    public DateTime? LastLoginAt { get; set; }
    public List<string> Roles { get; set; }
}

public class UpdateUserRequestDto
{
    public string FirstName { get; set; }
    public string LastName { get; set; }
    public string PhoneNumber { get; set; }
    /// <summary>
    /// IFormFile holds an uploaded file, so this request is bound from form data rather than from a
    /// JSON body.
    /// </summary>
    public IFormFile ProfileImage { get; set; }
}

public class PasswordResetRequestDto
{
    public string CurrentPassword { get; set; }
    public string NewPassword { get; set; }
    public string ConfirmPassword { get; set; }
}

public class ForgotPasswordRequestDto
{
    public string Email { get; set; }
}

public class ResetPasswordRequestDto
{
    public string Email { get; set; }
    public string Token { get; set; }
    public string NewPassword { get; set; }
    public string ConfirmPassword { get; set; }
}

public class VerifyEmailRequestDto
{
    public string Email { get; set; }
    public string Token { get; set; }
}

/// <summary>
/// Adds optional status and role filters to the paging and keyword fields inherited from
/// PagedRequestDto.
/// </summary>
public class GetUserListingRequestDto : PagedRequestDto
{
    public bool? IsActive { get; set; }
    public long? RoleId { get; set; }
}

public class ExportUsersRequestDto : GetUserListingRequestDto
{
    /// <summary>
    /// The setter turns null into "excel", so the format is "excel" both when the field is omitted
    /// and when it is sent as null. A value such as "csv" is kept as given.
    /// </summary>
    public string ExportFormat { get; set => field = value ?? "excel"; } = "excel";
}

public class GetUserListingResponseDto
{
    public long Id { get; set; }
    public string FirstName { get; set; }
    public string LastName { get; set; }
    public string Email { get; set; }
    public string PhoneNumber { get; set; }
    public bool IsActive { get; set; }
    public bool EmailConfirmed { get; set; }
    public DateTime? LastLoginAt { get; set; }
    /// <summary>
    /// Computed from RoleNames for display. ["Admin", "Editor"] gives "Admin, Editor", and a null
    /// or empty list gives "".
    /// </summary>
    public string Roles => string.Join(", ", RoleNames ?? []);
    public DateTime CreatedAt { get; set; }
    /// <summary>
    /// Left out of JSON so that only the joined Roles string is serialized.
    /// </summary>
    [JsonIgnore] public List<string> RoleNames { get; set; }
}

/// <summary>
/// Adds no members to LookupItemDto, so it only gives role lookups their own type name.
/// </summary>
public class RoleLookupDto : LookupItemDto;

public class UserLookupDto
{
    public List<RoleLookupDto> Roles { get; set; }
    public List<string> Statuses { get; set; }
}

public class BulkUpdateUsersRequestDto
{
    /// <summary>
    /// Starts as an empty list, so the property is not null when the caller omits it.
    /// </summary>
    public List<long> UserIds { get; set; } = [];
    public bool? IsActive { get; set; }
    public long? RoleId { get; set; }
}

/// <summary>
/// The five flags give one screen's view, create, edit, delete and export rights for a user.
/// </summary>
public class UserScreenAccessDto
{
    public long ScreenId { get; set; }
    public string ScreenName { get; set; }
    public string ScreenCode { get; set; }
    public bool CanView { get; set; }
    public bool CanCreate { get; set; }
    public bool CanEdit { get; set; }
    public bool CanDelete { get; set; }
    public bool CanExport { get; set; }
}

public class GetUserProfileAccessResponseDto
{
    public long UserId { get; set; }
    public List<RoleLookupDto> Roles { get; set; }
    public List<UserScreenAccessDto> Screens { get; set; }
}

public class GetUserActivityRequestDto : PagedRequestDto
{
    public long UserId { get; set; }
    public DateTime? FromDate { get; set; }
    public DateTime? ToDate { get; set; }
}

public class GetUserActivityResponseDto
{
    public long Id { get; set; }
    public string EntityName { get; set; }
    public long EntityId { get; set; }
    public string Action { get; set; }
    public string Changes { get; set; }
    public DateTime Timestamp { get; set; }
}

public class ChangeUserStatusRequestDto
{
    public long UserId { get; set; }
    public bool IsActive { get; set; }
    public string Reason { get; set; }
}

public class AddUserCommentRequestDto
{
    public long UserId { get; set; }
    public string Comment { get; set; }
}

public class GetUserCommentResponseDto
{
    public long Id { get; set; }
    public long UserId { get; set; }
    public string Comment { get; set; }
    /// <summary>
    /// Nullable, so a comment can be stored with no recorded author.
    /// </summary>
    public long? CreatedBy { get; set; }
    public DateTime CreatedAt { get; set; }
}

public class GetUserShareLinkResponseDto
{
    public long UserId { get; set; }
    public string Url { get; set; }
    public bool ReadOnly { get; set; }
}
