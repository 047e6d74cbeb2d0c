using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using PribeVik.Application.Iam.Interfaces;
using PribeVik.Application.Iam.Services.Accounts.Dto;
using PribeVik.NotificationHub;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.SignalR;
using Microsoft.Extensions.Logging;
using System.Linq;

namespace PribeVik.WebAPI.Controllers.Iam;

/// <summary>
/// Exposes user account, profile, role and presence operations as HTTP endpoints under
/// api/iam/users, and most actions hand their bound request straight to IAccountService. Their
/// service result is wrapped in 200 OK whatever its IsSuccess value, so callers must read IsSuccess
/// rather than the status code. ExportUsers alone answers a failure with 400 and returns raw file
/// bytes. GetCurrentTime, SendTestNotification and GetUsersOnlineStatus build their own responses,
/// the last two from the static SignalrHub connection registry.
/// </summary>
[Route("api/iam/users")]
[ApiController]
public class UsersController : BaseController<UsersController>
{
    private readonly IAccountService _accountService;
    /// <summary>
    /// Used only by SendTestNotification, to push a message to an explicit list of SignalR
    /// connection ids rather than to a group or to all clients.
    /// </summary>
    private readonly IHubContext<SignalrHub> _hubContext;
    /// <summary>
    /// Supplies the caller's user id, which SendTestNotification uses to look up the sender's
    /// display name and to record it in the notification metadata.
    /// </summary>
    private readonly ICurrentUserService _currentUserService;

    public UsersController(IAccountService accountService, IHubContext<SignalrHub> hubContext, ICurrentUserService currentUserService)
    {
        _accountService = accountService;
        _hubContext = hubContext;
        _currentUserService = currentUserService;
    }

    [Authorize]
    [HttpPost]
    public async Task<ActionResult<Common.Models.Responses.Response>> CreateUser([FromBody] RegistrationRequestDto request)
    {
        var response = await _accountService.CreateUpdateUser(request);
        return Ok(response);
    }
    
    /// <summary>
    /// This action, forgot-password, reset-password, verify-email and current-time carry no
    /// [Authorize] attribute of their own, unlike the other actions here.
    /// </summary>
    [HttpPost("authenticate")]
    public async Task<ActionResult<Common.Models.Responses.Response>> Authenticate([FromBody] AuthenticationRequestDto request)
    {
        var response = await _accountService.LoginAsync(request);
        return Ok(response);
    }

    [Authorize]
    [HttpGet("me")]
    public async Task<ActionResult<Common.Models.Responses.Response<GetUserDetailsResponseDto>>> GetCurrentUser()
    {
        var response = await _accountService.GetUserDetails();
        return Ok(response);
    }

    [Authorize]
    [HttpGet("me/profile")]
    public async Task<ActionResult<Common.Models.Responses.Response<GetProfileSettingsDto>>> GetCurrentUserProfile()
    {
        var response = await _accountService.GetProfileSettings();
        return Ok(response);
    }

    [Authorize]
    [HttpPut("me/profile")]
    public async Task<ActionResult<Common.Models.Responses.Response<GetProfileSettingsDto>>> UpdateCurrentUserProfile([FromForm] UpdateUserRequestDto request)
    {
        // Unlike the JSON bodies elsewhere, this request is bound from form fields, so clients
        // must send form-urlencoded or multipart content to this route.
        var response = await _accountService.UpdateProfileSettings(request);
        return Ok(response);
    }

    [Authorize]
    [HttpPost("me/change-password")]
    public async Task<ActionResult<Common.Models.Responses.Response<bool>>> ChangePassword([FromBody] PasswordResetRequestDto request)
    {
        var response = await _accountService.ChangePassword(request);
        return Ok(response);
    }

    [HttpPost("forgot-password")]
    public async Task<ActionResult<Common.Models.Responses.Response<bool>>> ForgotPassword([FromBody] ForgotPasswordRequestDto request)
    {
        var response = await _accountService.ForgotPassword(request);
        return Ok(response);
    }

    [HttpPost("reset-password")]
    public async Task<ActionResult<Common.Models.Responses.Response<bool>>> ResetPassword([FromBody] ResetPasswordRequestDto request)
    {
        var response = await _accountService.ResetPassword(request);
        return Ok(response);
    }

    [HttpPost("verify-email")]
    public async Task<ActionResult<Common.Models.Responses.Response<bool>>> VerifyEmail([FromBody] VerifyEmailRequestDto request)
    {
        var response = await _accountService.VerifyEmail(request);
        return Ok(response);
    }

    [Authorize]
    [HttpGet]
    public async Task<ActionResult<Common.Models.Responses.Response<Common.Models.Responses.ResponseListDto<GetUserListingResponseDto>>>> GetUsers([FromQuery] GetUserListingRequestDto request)
    {
        var response = await _accountService.GetUsers(request);
        return Ok(response);
    }


    [Authorize]
    [HttpGet("lookups")]
    public async Task<ActionResult<Common.Models.Responses.Response<UserLookupDto>>> GetUserLookups()
    {
        var response = await _accountService.GetUserLookupsAsync();
        return Ok(response);
    }

    [Authorize]
    [HttpGet("{userId}")]
    public async Task<ActionResult<Common.Models.Responses.Response<RegistrationRequestDto>>> GetUserById([FromRoute] long userId)
    {
        var response = await _accountService.GetUserDetailsByUserId(userId);
        return Ok(response);
    }

    [Authorize]
    [HttpPost("bulk")]
    public async Task<ActionResult<Common.Models.Responses.Response<bool>>> BulkUpdateUsers([FromBody] BulkUpdateUsersRequestDto request)
    {
        var response = await _accountService.BulkUpdateUsersAsync(request);
        return Ok(response);
    }

    [Authorize]
    [HttpGet("export")]
    public async Task<ActionResult> ExportUsers([FromQuery] ExportUsersRequestDto request)
    {
        var response = await _accountService.ExportUsersAsync(request);
        
        // A failed result, a null byte array and a zero-length array are all treated alike, and
        // the whole service response is returned as the 400 body so its Message reaches the
        // client.
        if (!response.IsSuccess || response.Result == null || response.Result.Length == 0)
        {
            return BadRequest(response);
        }

        // Unknown formats are still served, as application/octet-stream, and the extension is
        // taken as given in lowercase, excel giving .xlsx. For example, "XML" gives users_export_….xml.
        var contentType = request.ExportFormat.ToLower() switch
        {
            "excel" => "application/vnd.openxmlformats-officedocument.spreadsheetml.sheet",
            "csv" => "text/csv",
            "pdf" => "application/pdf",
            _ => "application/octet-stream"
        };

        // The timestamp is UTC at one-second resolution in yyyyMMddHHmmss form, so two exports
        // started within the same second get the same file name.
        var fileName = $"users_export_{DateTime.UtcNow:yyyyMMddHHmmss}.{(request.ExportFormat.ToLower() == "excel" ? "xlsx" : request.ExportFormat.ToLower())}";
        
        // Passing a file name makes the framework send the bytes with a Content-Disposition
        // attachment header, so browsers download the result instead of displaying it.
        return File(response.Result, contentType, fileName);
    }


    [Authorize]
    [HttpDelete("{userId}")]
    public async Task<ActionResult<Common.Models.Responses.Response<bool>>> DeleteUser([FromRoute] long userId)
    {
        var response = await _accountService.DeleteUser(userId);
        return Ok(response);
    }



    [HttpGet("current-time")]
    public ActionResult<Common.Models.Responses.Response<DateTime>> GetCurrentTime()
    {
        // The value comes from the server's local clock, not UTC, unlike the export file name and
        // the notification timestamps in this controller.
        var response = new Common.Models.Responses.Response<DateTime>
        {
            Result = DateTime.Now,
            Message = "Current date and time retrieved successfully",
            IsSuccess = true
        };
        
        return Ok(response);
    }

    [Authorize]
    [HttpGet("{userId}/profile-access")]
    public async Task<ActionResult<Common.Models.Responses.Response<GetUserProfileAccessResponseDto>>> GetUserProfileAccess([FromRoute] long userId)
    {
        var response = await _accountService.GetUserProfileAccessAsync(userId);
        return Ok(response);
    }

    [Authorize]
    [HttpGet("{userId}/activity")]
    public async Task<ActionResult<Common.Models.Responses.Response<Common.Models.Responses.ResponseListDto<GetUserActivityResponseDto>>>> GetUserActivity([FromRoute] long userId, [FromQuery] GetUserActivityRequestDto request)
    {
        // The route id is written over any UserId bound from the query, so the URL decides which
        // user's activity is read.
        request.UserId = userId;
        var response = await _accountService.GetUserActivityAsync(request);
        return Ok(response);
    }

    [Authorize]
    [HttpPut("{userId}/status")]
    public async Task<ActionResult<Common.Models.Responses.Response<bool>>> ChangeUserStatus([FromRoute] long userId, [FromBody] ChangeUserStatusRequestDto request)
    {
        // As in GetUserActivity, the route id overrides any UserId sent in the body.
        request.UserId = userId;
        var response = await _accountService.ChangeUserStatusAsync(request);
        return Ok(response);
    }

    [Authorize]
    [HttpPost("{userId}/comments")]
    public async Task<ActionResult<Common.Models.Responses.Response<GetUserCommentResponseDto>>> AddUserComment([FromRoute] long userId, [FromBody] AddUserCommentRequestDto request)
    {
        // The comment is always attached to the user named in the route, whatever UserId the body
        // carried.
        request.UserId = userId;
        var response = await _accountService.AddUserCommentAsync(request);
        return Ok(response);
    }

    [Authorize]
    [HttpGet("{userId}/comments")]
    public async Task<ActionResult<Common.Models.Responses.Response<Common.Models.Responses.ResponseListDto<GetUserCommentResponseDto>>>> GetUserComments([FromRoute] long userId)
    {
        var response = await _accountService.GetUserCommentsAsync(userId);
        return Ok(response);
    }

    [Authorize]
    [HttpGet("{userId}/share")]
    public async Task<ActionResult<Common.Models.Responses.Response<GetUserShareLinkResponseDto>>> GetUserShareLink([FromRoute] long userId, [FromQuery] bool readOnly = true)
    {
        var response = await _accountService.GetUserShareLinkAsync(userId, readOnly);
        return Ok(response);
    }


    [Authorize]
    [HttpPut("{userId}/activate-deactivate")]
    public async Task<ActionResult<Common.Models.Responses.Response<bool>>> ActivateDeactivateUser([FromRoute] long userId)
    {
        var response = await _accountService.ActivateDeactivateUser(userId);
        return Ok(response);
    }

    [Authorize]
    [HttpPost("{userId}/roles/{roleId}")]
    public async Task<ActionResult<Common.Models.Responses.Response<bool>>> AssignRoleToUser([FromRoute] long userId, [FromRoute] long roleId)
    {
        // Both ids come from the route, so the same URL pattern with DELETE removes the role again
        // through RemoveRoleFromUser.
        var response = await _accountService.AssignRoleToUserAsync(userId, roleId);
        return Ok(response);
    }

        [Authorize]
    [HttpDelete("{userId}/roles/{roleId}")]
    public async Task<ActionResult<Common.Models.Responses.Response<bool>>> RemoveRoleFromUser([FromRoute] long userId, [FromRoute] long roleId)
    {
        var response = await _accountService.RemoveRoleFromUserAsync(userId, roleId);
        return Ok(response);
    }

            [Authorize]
    [HttpGet("{userId}/roles")]
    public async Task<ActionResult<Common.Models.Responses.Response<List<RoleLookupDto>>>> GetUserRoles([FromRoute] long userId)
    {
        var response = await _accountService.GetUserRolesByUserIdAsync(userId);
        return Ok(response);
    }

    [Authorize]
    [HttpPost("{userId}/send-test-notification")]
    public async Task<ActionResult<Common.Models.Responses.Response<bool>>> SendTestNotification([FromRoute] long userId)
    {
        try
        {
            // When the registry has no entry for this user, the action returns early with a 200
            // whose IsSuccess is false, and no message is sent.
            var connectionInfo = SignalrHub.GetUserConnectionInfo(userId);
            if (connectionInfo == null)
            {
                return Ok(new Common.Models.Responses.Response<bool>
                {
                    IsSuccess = false,
                    Message = "User is not currently connected via SignalR",
                    Result = false
                });
            }

            // The sender name falls back in steps: the first and last name joined and trimmed,
            // then the email if that is empty, then "System". For example, a first name with a
            // null last name gives just the first name with no trailing space. A failed or empty
            // lookup keeps "System".
            var sendingUserResponse = await _accountService.GetUserDetailsByUserId(_currentUserService.UserId);
            var sendingUserName = "System";
            if (sendingUserResponse != null && sendingUserResponse.IsSuccess && sendingUserResponse.Result != null)
            {
                var firstName = sendingUserResponse.Result.FirstName ?? "";
                var lastName = sendingUserResponse.Result.LastName ?? "";
                sendingUserName = (firstName + " " + lastName).Trim();
                if (string.IsNullOrEmpty(sendingUserName))
                {
                    sendingUserName = sendingUserResponse.Result.Email ?? "System";
                }
            }

            // Every registry entry for this user is collected, so each connection the user holds
            // receives the notification, not only the one returned by GetUserConnectionInfo.
            var connectedUsers = SignalrHub.GetConnectedUsers();
            var userConnections = connectedUsers.Values
                .Where(u => u.UserId == userId)
                .Select(u => u.ConnectionId)
                .ToList();

            // An empty connection list gets the same not-connected reply as a missing connection
            // entry.
            if (!userConnections.Any())
            {
                return Ok(new Common.Models.Responses.Response<bool>
                {
                    IsSuccess = false,
                    Message = "User is not currently connected via SignalR",
                    Result = false
                });
            }

            // Each send gets a fresh Guid as NotificationId, and the metadata marks it as a test
            // and records both the sender and the recipient, alongside the display fields.
            var testNotification = new Application.Common.Services.Notifications.Dto.RealtimeNotificationPayload
            {
                NotificationType = "Info",
                Category = "System",
                Title = "Test Notification",
                Message = $"This is a test notification sent by {sendingUserName}",
                Priority = "Normal",
                Timestamp = DateTime.UtcNow,
                NotificationId = Guid.NewGuid().ToString(),
                Metadata = new Dictionary<string, object>
                {
                    { "TestNotification", true },
                    { "SentBy", _currentUserService.UserId },
                    { "SentByUserName", sendingUserName },
                    { "SentAt", DateTime.UtcNow },
                    { "RecipientUserId", userId },
                    { "RecipientUserName", connectionInfo.DisplayName }
                }
            };

            // "notificationReceived" is the client-side method name, and it must match the handler
            // that clients register on their hub connection.
            await _hubContext.Clients.Clients(userConnections).SendAsync("notificationReceived", testNotification);

            // Named placeholders are filled in order from the arguments that follow, so UserId,
            // UserName and ConnectionCount stay separate structured log fields.
            Logger.LogInformation("Test notification sent to user {UserId} ({UserName}) on {ConnectionCount} connection(s)", 
                userId, connectionInfo.DisplayName, userConnections.Count);

            return Ok(new Common.Models.Responses.Response<bool>
            {
                IsSuccess = true,
                Message = "Test notification sent successfully",
                Result = true
            });
        }
        catch (Exception ex)
        {
            // Any exception, including a failed hub send or a failed account lookup, is logged and
            // reported as a 200 with IsSuccess false, and the exception message is included in the
            // text.
            Logger.LogError(ex, "Error sending test notification to user {UserId}", userId);
            return Ok(new Common.Models.Responses.Response<bool>
            {
                IsSuccess = false,
                Message = $"Failed to send test notification: {ex.Message}",
                Result = false
            });
        }
    }

    [Authorize]
    [HttpPost("online-status")]
    public ActionResult<Common.Models.Responses.Response<Dictionary<long, bool>>> GetUsersOnlineStatus([FromBody] List<long> userIds)
    {
        try
        {
            // The registry is read once, and every requested id is checked against that same set
            // of connections.
            var connectedUsers = SignalrHub.GetConnectedUsers();
            var onlineStatusMap = new Dictionary<long, bool>();

            // Each id scans all connected entries, so the work grows with ids times connections.
            // Because the map is assigned by key, repeated ids collapse to one entry, and an empty
            // list yields an empty map.
            foreach (var userId in userIds)
            {
                var isOnline = connectedUsers.Values.Any(u => u.UserId == userId);
                // Ids with no connection are still listed with false, so every requested id
                // appears in the result.
                onlineStatusMap[userId] = isOnline;
            }

            return Ok(new Common.Models.Responses.Response<Dictionary<long, bool>>
            {
                IsSuccess = true,
                Message = "Online status retrieved successfully",
                Result = onlineStatusMap
            });
        }
        catch (Exception ex)
        {
            // On failure the caller gets an empty map rather than a partial one, so no id is
            // reported either online or offline.
            Logger.LogError(ex, "Error getting users online status");
            return Ok(new Common.Models.Responses.Response<Dictionary<long, bool>>
            {
                IsSuccess = false,
                Message = $"Failed to get online status: {ex.Message}",
                Result = new Dictionary<long, bool>()
            });
        }
    }
}
