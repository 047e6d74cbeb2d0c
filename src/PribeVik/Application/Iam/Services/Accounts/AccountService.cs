using Microsoft.AspNetCore.Identity;
using Microsoft.EntityFrameworkCore;
using PribeVik.Application.Common.Services;
using PribeVik.Application.Iam.Interfaces;
using PribeVik.Application.Iam.Services.Accounts.Dto;
using PribeVik.Common.Models.Responses;
using PribeVik.Domain.Iam;
using PribeVik.Infrastructure.Identity;
using PribeVik.Infrastructure.Persistence;

namespace PribeVik.Application.Iam.Services.Accounts;

public class AccountService(ApplicationDbContext db, ICurrentUserService currentUser, JwtTokenService jwt)
    : CrudService<User>(db, "User"), IAccountService
{
    private static readonly PasswordHasher<User> Hasher = new();

    private bool Verify(User user, string password) =>
        user.PasswordHash != null && Hasher.VerifyHashedPassword(user, user.PasswordHash, password ?? "") != PasswordVerificationResult.Failed;

    // Without a token the X-Tenant-Id header, when sent, narrows the e-mail to that tenant.
    private IQueryable<User> ByEmail(string email) =>
        Db.Users.Where(u => u.Email.ToLower() == (email ?? "").Trim().ToLower() && (currentUser.TenantId == 0 || u.TenantId == currentUser.TenantId));

    public async Task<Response<AuthenticationResponseDto>> LoginAsync(AuthenticationRequestDto request)
    {
        var user = (await ByEmail(request.Email).ToListAsync()).FirstOrDefault(u => Verify(u, request.Password));
        if (user == null) return Response<AuthenticationResponseDto>.Failure("Invalid email or password");
        if (!user.IsActive) return Response<AuthenticationResponseDto>.Failure("User is inactive");
        if (!await Db.Tenants.AnyAsync(t => t.Id == user.TenantId && t.IsActive)) return Response<AuthenticationResponseDto>.Failure("Tenant is inactive");
        user.LastLoginAt = DateTime.UtcNow;
        await Db.SaveChangesAsync();
        var roles = await Db.UserRoles.IgnoreQueryFilters().Where(r => r.UserId == user.Id && r.TenantId == user.TenantId && !r.IsDeleted)
            .Select(r => r.Role.Name).ToListAsync();
        var (token, expiresAt) = jwt.CreateToken(user, user.TenantId, roles);
        return Response<AuthenticationResponseDto>.Success(new AuthenticationResponseDto
        {
            Token = token, ExpiresAt = expiresAt, UserId = user.Id, TenantId = user.TenantId, Email = user.Email,
            FullName = $"{user.FirstName} {user.LastName}".Trim(), Roles = roles
        }, "Signed in successfully");
    }

    private static Task<Response<T>> Todo<T>() => Task.FromResult(Response<T>.Failure("Not implemented"));
    public Task<Response<long>> CreateUpdateUser(RegistrationRequestDto request) => Todo<long>();
    public Task<Response<GetUserDetailsResponseDto>> GetUserDetails() => Todo<GetUserDetailsResponseDto>();
    public Task<Response<GetProfileSettingsDto>> GetProfileSettings() => Todo<GetProfileSettingsDto>();
    public Task<Response<GetProfileSettingsDto>> UpdateProfileSettings(UpdateUserRequestDto request) => Todo<GetProfileSettingsDto>();
    public Task<Response<bool>> ChangePassword(PasswordResetRequestDto request) => Todo<bool>();
    public Task<Response<bool>> ForgotPassword(ForgotPasswordRequestDto request) => Todo<bool>();
    public Task<Response<bool>> ResetPassword(ResetPasswordRequestDto request) => Todo<bool>();
    public Task<Response<bool>> VerifyEmail(VerifyEmailRequestDto request) => Todo<bool>();
    public Task<Response<ResponseListDto<GetUserListingResponseDto>>> GetUsers(GetUserListingRequestDto request) => Todo<ResponseListDto<GetUserListingResponseDto>>();
    public Task<Response<UserLookupDto>> GetUserLookupsAsync() => Todo<UserLookupDto>();
    public Task<Response<RegistrationRequestDto>> GetUserDetailsByUserId(long userId) => Todo<RegistrationRequestDto>();
    public Task<Response<bool>> BulkUpdateUsersAsync(BulkUpdateUsersRequestDto request) => Todo<bool>();
    public Task<Response<byte[]>> ExportUsersAsync(ExportUsersRequestDto request) => Todo<byte[]>();
    public Task<Response<bool>> DeleteUser(long userId) => Todo<bool>();
    public Task<Response<GetUserProfileAccessResponseDto>> GetUserProfileAccessAsync(long userId) => Todo<GetUserProfileAccessResponseDto>();
    public Task<Response<ResponseListDto<GetUserActivityResponseDto>>> GetUserActivityAsync(GetUserActivityRequestDto request) => Todo<ResponseListDto<GetUserActivityResponseDto>>();
    public Task<Response<bool>> ChangeUserStatusAsync(ChangeUserStatusRequestDto request) => Todo<bool>();
    public Task<Response<GetUserCommentResponseDto>> AddUserCommentAsync(AddUserCommentRequestDto request) => Todo<GetUserCommentResponseDto>();
    public Task<Response<ResponseListDto<GetUserCommentResponseDto>>> GetUserCommentsAsync(long userId) => Todo<ResponseListDto<GetUserCommentResponseDto>>();
    public Task<Response<GetUserShareLinkResponseDto>> GetUserShareLinkAsync(long userId, bool readOnly) => Todo<GetUserShareLinkResponseDto>();
    public Task<Response<bool>> ActivateDeactivateUser(long userId) => Todo<bool>();
    public Task<Response<bool>> AssignRoleToUserAsync(long userId, long roleId) => Todo<bool>();
    public Task<Response<bool>> RemoveRoleFromUserAsync(long userId, long roleId) => Todo<bool>();
    public Task<Response<List<RoleLookupDto>>> GetUserRolesByUserIdAsync(long userId) => Todo<List<RoleLookupDto>>();
}
