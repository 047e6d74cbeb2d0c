/*
 * Handles sign-in, self-service profile and password flows, and tenant admin work on users.
 * Identity comes from ICurrentUserService: Me is the caller's user id. Users, FindAsync and
 * WithUser limit lookups to the caller's tenant, while the self-service methods load the caller by
 * id alone. Passwords are hashed with ASP.NET Identity's PasswordHasher. Reset and verification
 * tokens are random GUID strings, e-mailed through IEmailService and cleared once used. Status and
 * role changes go through WithUser: load the user in the tenant, apply one change, then save once.
 */
using Mapster;
using Microsoft.AspNetCore.Identity;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Configuration;
using PribeVik.Application.Common.Interfaces;
using PribeVik.Application.Common.Services;
using PribeVik.Application.Iam.Interfaces;
using PribeVik.Application.Iam.Services.Accounts.Dto;
using PribeVik.Common.Models;
using PribeVik.Common.Models.Responses;
using PribeVik.Domain.Iam;
using PribeVik.Infrastructure.Identity;
using PribeVik.Infrastructure.Persistence;
using PribeVik.Infrastructure.Reports;

namespace PribeVik.Application.Iam.Services.Accounts;

public class AccountService(ApplicationDbContext db, ICurrentUserService currentUser, JwtTokenService jwt,
    IEmailService email, IFileStorageService files, IConfiguration configuration)
    : CrudService<User>(db, "User"), IAccountService
{
    /// <summary>
    /// One hasher serves every instance. Each hash string carries its own salt, so no separate salt
    /// field is needed.
    /// </summary>
    private static readonly PasswordHasher<User> Hasher = new();

    /// <summary>
    /// A user with no password hash never matches, and a null password is checked as an empty one.
    /// Any result other than Failed counts as a match, SuccessRehashNeeded included.
    /// </summary>
    private bool Verify(User user, string password) =>
        user.PasswordHash != null && Hasher.VerifyHashedPassword(user, user.PasswordHash, password ?? "") != PasswordVerificationResult.Failed;

    // Without a token the X-Tenant-Id header, when sent, narrows the e-mail to that tenant.
    private IQueryable<User> ByEmail(string email) =>
        Db.Users.Where(u => u.Email.ToLower() == (email ?? "").Trim().ToLower() && (currentUser.TenantId == 0 || u.TenantId == currentUser.TenantId));

    public async Task<Response<AuthenticationResponseDto>> LoginAsync(AuthenticationRequestDto request)
    {
        // CreateUpdateUser checks e-mail uniqueness only within a tenant, so with no tenant known
        // several users may match. All of them are loaded, and the first whose password verifies
        // wins. The checks then run in order: credentials, user active, tenant active.
        var user = (await ByEmail(request.Email).ToListAsync()).FirstOrDefault(u => Verify(u, request.Password));
        if (user == null) return Fail<AuthenticationResponseDto>("Invalid email or password");
        if (!user.IsActive) return Fail<AuthenticationResponseDto>("User is inactive");
        if (!await Db.Tenants.AnyAsync(t => t.Id == user.TenantId && t.IsActive)) return Fail<AuthenticationResponseDto>("Tenant is inactive");
        // The token is issued for the user's own tenant.
        return Ok(await jwt.SignInAsync(user, user.TenantId), "Signed in successfully");
    }

    private long Me => currentUser.UserId;
    /// <summary>
    /// The tenant filter behind FindAsync, WithUser and the listing. Ids from another tenant
    /// therefore read as not found.
    /// </summary>
    private IQueryable<User> Users => Db.Users.Where(u => u.TenantId == currentUser.TenantId);
    private Task<User> FindAsync(long id) => Users.FirstOrDefaultAsync(u => u.Id == id);
    private static Response<T> Fail<T>(string message) => Response<T>.Failure(message);
    private static Response<T> Ok<T>(T result, string message) => Response<T>.Success(result, message);
    /// <summary>
    /// Returns null when valid. Example: ("", "") gives the required message, ("a1", "a2") gives
    /// the mismatch message, and ("a1", "a1") gives null. No length or strength rule is applied
    /// here.
    /// </summary>
    private static string PasswordError(string p, string c) => string.IsNullOrEmpty(p) ? "Password is required" : p != c ? "New password and confirmation do not match" : null;

    /// <summary>
    /// Runs one change on a user of the caller's tenant and saves only when the callback returns
    /// null. A returned string becomes the failure message, and this method then does not save.
    /// </summary>
    private async Task<Response<bool>> WithUser(long id, Func<User, Task<string>> change, string message)
    {
        var user = await FindAsync(id);
        if (user == null) return Fail<bool>(NotFound);
        var error = await change(user);
        if (error != null) return Fail<bool>(error);
        await Db.SaveChangesAsync();
        return Ok(true, message);
    }

    public async Task<Response<long>> CreateUpdateUser(RegistrationRequestDto request)
    {
        // Id 0 starts a new, active user in the caller's tenant. Any other Id must name a user in
        // that tenant.
        var user = request.Id == 0 ? new User { TenantId = currentUser.TenantId, IsActive = true } : await FindAsync(request.Id);
        if (user == null) return Fail<long>(NotFound);
        // Format, uniqueness, password and roles are checked in that order. The first failure
        // returns before any field is changed.
        if (!System.Net.Mail.MailAddress.TryCreate(request.Email?.Trim(), out _)) return Fail<long>("A valid email is required");
        // The comparison ignores case and is limited to the caller's tenant. Excluding request.Id
        // lets an update keep its own address.
        if (await Users.AnyAsync(u => u.Id != request.Id && u.Email.ToLower() == (request.Email ?? "").Trim().ToLower()))
            return Fail<long>("Email already exists");
        // A password is required only on create. An update with an empty password keeps the stored
        // hash.
        if (user.Id == 0 && string.IsNullOrEmpty(request.Password)) return Fail<long>("Password is required");
        // Duplicates in RoleIds are allowed. Example: [3, 3, 5] has 2 distinct ids; if roles 3 and
        // 5 exist the count is 2 and the check passes, and if 5 is missing the count is 1 and it
        // fails.
        if (request.RoleIds?.Count > 0 && await Db.Roles.CountAsync(r => request.RoleIds.Contains(r.Id)) != request.RoleIds.Distinct().Count())
            return Fail<long>("Role not found");
        (user.FirstName, user.LastName, user.Email, user.PhoneNumber) = (request.FirstName, request.LastName, request.Email?.Trim(), request.PhoneNumber);
        if (!string.IsNullOrEmpty(request.Password)) user.PasswordHash = Hasher.HashPassword(user, request.Password);
        // A null RoleIds leaves roles unchanged, while an empty list removes all of them.
        if (request.RoleIds != null)
        {
            // For a new user the Id check makes this query return nothing, so every requested role
            // is added.
            var current = await Db.UserRoles.Where(r => r.UserId == user.Id && user.Id != 0).ToListAsync();
            Db.UserRoles.RemoveRange(current.Where(r => !request.RoleIds.Contains(r.RoleId)));
            // Only roles the user does not already hold are added, each once. Each link goes
            // through the User navigation, so a user created in this same save gets its id filled
            // in.
            foreach (var roleId in request.RoleIds.Distinct().Where(id => current.All(r => r.RoleId != id)))
                Db.UserRoles.Add(new UserRole { User = user, RoleId = roleId });
        }
        // Updates save and return here; only new users get a verification token and e-mail.
        if (user.Id != 0)
        {
            await Db.SaveChangesAsync();
            return Ok(user.Id, "User updated successfully");
        }
        user.EmailVerificationToken = Guid.NewGuid().ToString("N");
        Db.Users.Add(user);
        await Db.SaveChangesAsync();
        // Sent after the save, so the e-mail goes out only for a user that was stored.
        await email.SendAsync(user.Email, "Verify your e-mail", $"E-mail verification token: {user.EmailVerificationToken}");
        return Ok(user.Id, "User created successfully");
    }

    public async Task<Response<GetUserDetailsResponseDto>> GetUserDetails()
    {
        // Loads the caller by id without the tenant filter; role names come from a second query.
        var user = await Db.Users.Where(u => u.Id == Me).ProjectToType<GetUserDetailsResponseDto>().FirstOrDefaultAsync();
        if (user == null) return Fail<GetUserDetailsResponseDto>(NotFound);
        user.Roles = await Db.UserRoles.Where(r => r.UserId == Me).Select(r => r.Role.Name).ToListAsync();
        return Ok(user, "User retrieved successfully");
    }

    public async Task<Response<GetProfileSettingsDto>> GetProfileSettings()
    {
        var profile = await Db.Users.Where(u => u.Id == Me).ProjectToType<GetProfileSettingsDto>().FirstOrDefaultAsync();
        return profile == null ? Fail<GetProfileSettingsDto>(NotFound) : Ok(profile, "Profile retrieved successfully");
    }

    public async Task<Response<GetProfileSettingsDto>> UpdateProfileSettings(UpdateUserRequestDto request)
    {
        var user = await Db.Users.FirstOrDefaultAsync(u => u.Id == Me);
        if (user == null) return Fail<GetProfileSettingsDto>(NotFound);
        (user.FirstName, user.LastName, user.PhoneNumber) = (request.FirstName, request.LastName, request.PhoneNumber);
        // When SaveAsync returns null, the current image URL is kept.
        user.ProfileImageUrl = await files.SaveAsync(request.ProfileImage, "profiles") ?? user.ProfileImageUrl;
        await Db.SaveChangesAsync();
        // The response is mapped from the updated entity, so it shows the new values.
        return Ok(user.Adapt<GetProfileSettingsDto>(), "Profile updated successfully");
    }

    public async Task<Response<bool>> ChangePassword(PasswordResetRequestDto request)
    {
        var user = await Db.Users.FirstOrDefaultAsync(u => u.Id == Me);
        if (user == null) return Fail<bool>(NotFound);
        // The new-password checks run before the current password is verified.
        if (PasswordError(request.NewPassword, request.ConfirmPassword) is { } error) return Fail<bool>(error);
        if (!Verify(user, request.CurrentPassword)) return Fail<bool>("Current password is incorrect");
        user.PasswordHash = Hasher.HashPassword(user, request.NewPassword);
        await Db.SaveChangesAsync();
        return Ok(true, "Password changed successfully");
    }

    public async Task<Response<bool>> ForgotPassword(ForgotPasswordRequestDto request)
    {
        // Uses the same e-mail and tenant matching as sign-in and takes the first match.
        var user = await ByEmail(request.Email).FirstOrDefaultAsync();
        if (user == null) return Fail<bool>(NotFound);
        // A 32-digit hex GUID that expires one hour from now in UTC. It is saved before the e-mail
        // is sent.
        user.PasswordResetToken = Guid.NewGuid().ToString("N");
        user.PasswordResetTokenExpiry = DateTime.UtcNow.AddHours(1);
        await Db.SaveChangesAsync();
        await email.SendAsync(user.Email, "Reset your password (token valid for one hour)", $"Password reset token: {user.PasswordResetToken}");
        return Ok(true, "Password reset e-mail sent");
    }

    public async Task<Response<bool>> ResetPassword(ResetPasswordRequestDto request)
    {
        if (PasswordError(request.NewPassword, request.ConfirmPassword) is { } error) return Fail<bool>(error);
        // The token must belong to a user with that e-mail, and an expiry earlier than now rejects
        // it.
        var user = await ByEmail(request.Email).FirstOrDefaultAsync(u => u.PasswordResetToken != null && u.PasswordResetToken == request.Token);
        if (user == null || user.PasswordResetTokenExpiry < DateTime.UtcNow) return Fail<bool>("Invalid or expired token");
        // The new hash is set and both token fields are cleared, so the token can be used only
        // once.
        user.PasswordHash = Hasher.HashPassword(user, request.NewPassword);
        (user.PasswordResetToken, user.PasswordResetTokenExpiry) = (null, null);
        await Db.SaveChangesAsync();
        return Ok(true, "Password reset successfully");
    }

    public async Task<Response<bool>> VerifyEmail(VerifyEmailRequestDto request)
    {
        var user = await ByEmail(request.Email).FirstOrDefaultAsync(u => u.EmailVerificationToken != null && u.EmailVerificationToken == request.Token);
        if (user == null) return Fail<bool>("Invalid token");
        (user.EmailConfirmed, user.EmailVerificationToken) = (true, null);
        // EmailConfirmed was set and the token cleared together, so the token works only once.
        await Db.SaveChangesAsync();
        return Ok(true, "Email verified successfully");
    }

    /// <summary>
    /// Shared by the paged listing and the export, so both apply the same filters. Each filter is
    /// skipped when its value is null or empty. Rows come newest id first, with role names
    /// included.
    /// </summary>
    private IQueryable<GetUserListingResponseDto> List(GetUserListingRequestDto r) => Users
        .Where(u => string.IsNullOrEmpty(r.Keyword) || u.FirstName.Contains(r.Keyword) || u.LastName.Contains(r.Keyword) || u.Email.Contains(r.Keyword) || u.PhoneNumber.Contains(r.Keyword))
        .Where(u => r.IsActive == null || u.IsActive == r.IsActive)
        .Where(u => r.RoleId == null || u.UserRoles.Any(ur => ur.RoleId == r.RoleId))
        .OrderByDescending(u => u.Id)
        .Select(u => new GetUserListingResponseDto
        {
            Id = u.Id, FirstName = u.FirstName, LastName = u.LastName, Email = u.Email, PhoneNumber = u.PhoneNumber, IsActive = u.IsActive,
            EmailConfirmed = u.EmailConfirmed, LastLoginAt = u.LastLoginAt, CreatedAt = u.CreatedAt, RoleNames = u.UserRoles.Select(ur => ur.Role.Name).ToList()
        });

    public async Task<Response<ResponseListDto<GetUserListingResponseDto>>> GetUsers(GetUserListingRequestDto request) =>
        Ok(await List(request).ToPagedListAsync(request), "User list retrieved successfully");

    /// <summary>
    /// Lists only active roles, sorted by name; the statuses are fixed labels.
    /// </summary>
    public async Task<Response<UserLookupDto>> GetUserLookupsAsync() => Ok(new UserLookupDto
    {
        Roles = await Db.Roles.Where(r => r.IsActive).OrderBy(r => r.Name).ProjectToType<RoleLookupDto>().ToListAsync(),
        Statuses = ["Active", "Inactive"]
    }, "User lookups retrieved successfully");

    public async Task<Response<RegistrationRequestDto>> GetUserDetailsByUserId(long userId)
    {
        // Returned in the create/update request shape with the current role ids, so the client can
        // edit it and send it back. No password is included.
        var user = await Users.Where(u => u.Id == userId).Select(u => new RegistrationRequestDto
        {
            Id = u.Id, FirstName = u.FirstName, LastName = u.LastName, Email = u.Email, PhoneNumber = u.PhoneNumber,
            RoleIds = u.UserRoles.Select(r => r.RoleId).ToList()
        }).FirstOrDefaultAsync();
        return user == null ? Fail<RegistrationRequestDto>(NotFound) : Ok(user, "User retrieved successfully");
    }

    public async Task<Response<bool>> BulkUpdateUsersAsync(BulkUpdateUsersRequestDto request)
    {
        // Ids outside the caller's tenant are dropped without error. UserRoles is loaded so the
        // per-user role check runs in memory.
        var users = await Users.Include(u => u.UserRoles).Where(u => request.UserIds.Contains(u.Id)).ToListAsync();
        // Fails only when none of the ids matched.
        if (users.Count == 0) return Fail<bool>("No users found");
        if (request.RoleId != null && !await Db.Roles.AnyAsync(r => r.Id == request.RoleId)) return Fail<bool>("Role not found");
        foreach (var user in users)
        {
            // A null IsActive leaves each user's status as it was.
            user.IsActive = request.IsActive ?? user.IsActive;
            // The role is added only to users who lack it, and existing roles stay.
            if (request.RoleId is long roleId && user.UserRoles.All(r => r.RoleId != roleId))
                Db.UserRoles.Add(new UserRole { UserId = user.Id, RoleId = roleId });
        }
        await Db.SaveChangesAsync();
        return Ok(true, "Users updated successfully");
    }

    public async Task<Response<byte[]>> ExportUsersAsync(ExportUsersRequestDto request)
    {
        // Exports every matching row, not just one page.
        var (headers, rows) = ReportGenerator.Table(await List(request).ToListAsync());
        // The format is matched after trimming and lowercasing. Null, empty or any other text
        // yields CSV; for example, " PDF " gives a PDF.
        var bytes = (request.ExportFormat ?? "").Trim().ToLower() switch
        {
            "excel" => ReportGenerator.ToExcel("Users", headers, rows),
            "pdf" => ReportGenerator.ToPdf("Users", headers, rows),
            _ => ReportGenerator.ToCsv(headers, rows)
        };
        return Ok(bytes, "Users exported successfully");
    }

    /// <summary>
    /// The base loads the user, and the callback reports a user from another tenant as not found.
    /// It also refuses the caller's own account, and otherwise removes the user's role links.
    /// </summary>
    public Task<Response<bool>> DeleteUser(long userId) => DeleteAsync(userId, u =>
    {
        var error = u.TenantId != currentUser.TenantId ? NotFound : u.Id == Me ? "You cannot delete your own account" : null;
        if (error == null) Db.UserRoles.RemoveRange(Db.UserRoles.Where(r => r.UserId == u.Id));
        return Task.FromResult(error);
    });

    public async Task<Response<GetUserProfileAccessResponseDto>> GetUserProfileAccessAsync(long userId)
    {
        if (await FindAsync(userId) == null) return Fail<GetUserProfileAccessResponseDto>(NotFound);
        var roles = await Db.UserRoles.Where(r => r.UserId == userId).Select(r => new RoleLookupDto { Id = r.RoleId, Name = r.Role.Name }).ToListAsync();
        var roleIds = roles.Select(r => r.Id).ToList();
        // Permissions for all of the user's roles are loaded with their screens and then grouped
        // by screen.
        var permissions = await Db.RoleScreenPermissions.Include(p => p.Screen).Where(p => roleIds.Contains(p.RoleId)).ToListAsync();
        // A flag is true when any role grants it. Example: one role with view only and another
        // with edit only give a screen with both view and edit.
        var screens = permissions.GroupBy(p => p.Screen).Select(g => new UserScreenAccessDto
        {
            ScreenId = g.Key.Id, ScreenName = g.Key.Name, ScreenCode = g.Key.Code, CanView = g.Any(p => p.CanView), CanCreate = g.Any(p => p.CanCreate),
            CanEdit = g.Any(p => p.CanEdit), CanDelete = g.Any(p => p.CanDelete), CanExport = g.Any(p => p.CanExport)
        }).ToList();
        return Ok(new GetUserProfileAccessResponseDto { UserId = userId, Roles = roles, Screens = screens }, "User profile access retrieved successfully");
    }

    /// <summary>
    /// Both date bounds are optional and inclusive. Entries come newest first, one page at a time.
    /// </summary>
    public async Task<Response<ResponseListDto<GetUserActivityResponseDto>>> GetUserActivityAsync(GetUserActivityRequestDto request) =>
        Ok(await Db.AuditLogs.Where(a => a.UserId == request.UserId && (request.FromDate == null || a.Timestamp >= request.FromDate) && (request.ToDate == null || a.Timestamp <= request.ToDate))
            .OrderByDescending(a => a.Id).ProjectToType<GetUserActivityResponseDto>().ToPagedListAsync(request), "User activity retrieved successfully");

    public Task<Response<bool>> ChangeUserStatusAsync(ChangeUserStatusRequestDto request) => WithUser(request.UserId, u =>
    {
        u.IsActive = request.IsActive;
        // A reason that is not blank is kept as a user comment in the same save.
        if (!string.IsNullOrWhiteSpace(request.Reason)) Db.UserComments.Add(new UserComment { UserId = u.Id, Comment = request.Reason });
        return Task.FromResult<string>(null);
    }, "User status changed successfully");

    public async Task<Response<GetUserCommentResponseDto>> AddUserCommentAsync(AddUserCommentRequestDto request)
    {
        // Blank or whitespace-only comments are refused before the user lookup.
        if (string.IsNullOrWhiteSpace(request.Comment)) return Fail<GetUserCommentResponseDto>("Comment is required");
        if (await FindAsync(request.UserId) == null) return Fail<GetUserCommentResponseDto>(NotFound);
        var comment = new UserComment { UserId = request.UserId, Comment = request.Comment };
        Db.UserComments.Add(comment);
        await Db.SaveChangesAsync();
        return Ok(comment.Adapt<GetUserCommentResponseDto>(), "Comment added successfully");
    }

    public async Task<Response<ResponseListDto<GetUserCommentResponseDto>>> GetUserCommentsAsync(long userId)
    {
        var items = await Db.UserComments.Where(c => c.UserId == userId).OrderByDescending(c => c.Id).ProjectToType<GetUserCommentResponseDto>().ToListAsync();
        // All comments come back as one page, with PageSize equal to the count, so 0 when there
        // are none.
        return Ok(new ResponseListDto<GetUserCommentResponseDto> { Items = items, TotalCount = items.Count, PageNumber = 1, PageSize = items.Count }, "User comments retrieved successfully");
    }

    /// <summary>
    /// The base URL comes from the App:ClientBaseUrl setting. bool.ToString gives "True" or
    /// "False", which is lowercased to readOnly=true or readOnly=false.
    /// </summary>
    public async Task<Response<GetUserShareLinkResponseDto>> GetUserShareLinkAsync(long userId, bool readOnly) =>
        await FindAsync(userId) == null ? Fail<GetUserShareLinkResponseDto>(NotFound) : Ok(new GetUserShareLinkResponseDto
        {
            UserId = userId, ReadOnly = readOnly, Url = $"{configuration["App:ClientBaseUrl"]}/iam/users/{userId}?readOnly={readOnly.ToString().ToLower()}"
        }, "Share link generated successfully");

    public Task<Response<bool>> ActivateDeactivateUser(long userId) => WithUser(userId, u =>
    {
        // Flips the current state, so calling it twice restores it.
        u.IsActive = !u.IsActive;
        return Task.FromResult<string>(null);
    }, "User status changed successfully");

    public Task<Response<bool>> AssignRoleToUserAsync(long userId, long roleId) => WithUser(userId, async u =>
    {
        // Both checks must pass before the link is queued; WithUser then saves it.
        if (!await Db.Roles.AnyAsync(r => r.Id == roleId)) return "Role not found";
        if (await Db.UserRoles.AnyAsync(r => r.UserId == userId && r.RoleId == roleId)) return "User already has this role";
        Db.UserRoles.Add(new UserRole { UserId = userId, RoleId = roleId });
        return null;
    }, "Role assigned successfully");

    public Task<Response<bool>> RemoveRoleFromUserAsync(long userId, long roleId) => WithUser(userId, async u =>
    {
        // Only that exact user and role pair is removed. A missing pair is an error, not a no-op.
        var userRole = await Db.UserRoles.FirstOrDefaultAsync(r => r.UserId == userId && r.RoleId == roleId);
        if (userRole == null) return "User does not have this role";
        Db.UserRoles.Remove(userRole);
        return null;
    }, "Role removed successfully");

    /// <summary>
    /// Returns not found for a user outside the caller's tenant before any roles are read.
    /// </summary>
    public async Task<Response<List<RoleLookupDto>>> GetUserRolesByUserIdAsync(long userId) =>
        await FindAsync(userId) == null ? Fail<List<RoleLookupDto>>(NotFound)
            : Ok(await Db.UserRoles.Where(r => r.UserId == userId).Select(r => new RoleLookupDto { Id = r.RoleId, Name = r.Role.Name }).ToListAsync(), "User roles retrieved successfully");
}
