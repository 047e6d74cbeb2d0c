/*
 * Stores notifications for a recipient and pushes each new one over SignalR to that user's open
 * connections, then lets the current user list and mark their own notifications. Creation goes
 * through CrudService.CreateAsync with no validate hook. Reads and marking start from rows whose
 * UserId matches the current user, and marking saves directly through the shared context.
 */
using Mapster;
using Microsoft.AspNetCore.SignalR;
using Microsoft.EntityFrameworkCore;
using PribeVik.Application.Common.Interfaces;
using PribeVik.Application.Common.Services.Notifications.Dto;
using PribeVik.Application.Iam.Interfaces;
using PribeVik.Common.Models.Responses;
using PribeVik.Domain.Ten;
using PribeVik.Infrastructure.Persistence;
using PribeVik.NotificationHub;

namespace PribeVik.Application.Common.Services.Notifications;

public class NotificationService(ApplicationDbContext db, ICurrentUserService currentUser, IHubContext<SignalrHub> hub)
    : CrudService<Notification>(db, "Notification"), INotificationService
{
    /// <summary>
    /// UserId is set by hand because the request calls it RecipientUserId, and NotificationId gets
    /// a new GUID string that later lookups use.
    /// </summary>
    public async Task<Response<GetNotificationResponseDto>> CreateNotification(CreateNotificationRequestDto request)
    {
        var notification = request.Adapt<Notification>();
        notification.UserId = request.RecipientUserId;
        notification.NotificationId = Guid.NewGuid().ToString();
        var response = await CreateAsync<GetNotificationResponseDto>(notification);
        var payload = notification.Adapt<RealtimeNotificationPayload>();
        payload.Timestamp = notification.CreatedAt;
        payload.Metadata = new();
        // Connections come from the hub's static list of connected users, filtered by the
        // recipient's id; a recipient with no open connection gets no push.
        var connections = SignalrHub.GetConnectedUsers().Values.Where(c => c.UserId == notification.UserId).Select(c => c.ConnectionId).ToList();
        await hub.Clients.Clients(connections).SendAsync("notificationReceived", payload);
        return response;
    }

    /// <summary>
    /// Every read and mark below starts from this query, so none of them reaches another user's
    /// notifications.
    /// </summary>
    private IQueryable<Notification> Mine => Set.Where(n => n.UserId == currentUser.UserId);

    /// <summary>
    /// A null IsRead or Keyword skips that filter; Keyword is matched against Title only.
    /// </summary>
    public Task<Response<ResponseListDto<GetNotificationResponseDto>>> GetNotifications(GetNotificationRequestDto request) =>
        GetListAsync<GetNotificationResponseDto>(Mine.Where(n => (request.IsRead == null || n.IsRead == request.IsRead)
            && (request.Keyword == null || n.Title.Contains(request.Keyword))), request);

    public Task<Response<bool>> MarkNotificationRead(string notificationId) => MarkRead(Mine.Where(n => n.NotificationId == notificationId), true);

    public Task<Response<bool>> MarkAllReadNotifications() => MarkRead(Mine.Where(n => !n.IsRead), false);

    /// <summary>
    /// With single set, an empty result is a NotFound failure; mark-all with zero unread rows still
    /// succeeds. Rows already read keep their first ReadAt, since only unread ones are changed.
    /// </summary>
    private async Task<Response<bool>> MarkRead(IQueryable<Notification> query, bool single)
    {
        var notifications = await query.ToListAsync();
        if (single && notifications.Count == 0) return Response<bool>.Failure(NotFound);
        foreach (var n in notifications.Where(n => !n.IsRead))
        {
            n.IsRead = true;
            n.ReadAt = DateTime.UtcNow;
        }
        await Db.SaveChangesAsync();
        return Response<bool>.Success(true, single ? "Notification marked as read" : "All notifications marked as read");
    }
}
