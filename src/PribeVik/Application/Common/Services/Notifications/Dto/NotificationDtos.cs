/*
 * Request and response shapes for notifications: creation input, the stored notification as
 * returned to callers, and a read-state filter on top of paging.
 */
using PribeVik.Common.Models;

namespace PribeVik.Application.Common.Services.Notifications.Dto;

public class CreateNotificationRequestDto
{
    /// <summary>
    /// NotificationService copies this to the notification's UserId by hand, since the names
    /// differ.
    /// </summary>
    public long RecipientUserId { get; set; }
    public string Title { get; set; }
    public string Message { get; set; }
    public string NotificationType { get; set; }
    public string Category { get; set; }
    public string Priority { get; set; }
}

public class GetNotificationResponseDto
{
    public long Id { get; set; }
    /// <summary>
    /// A GUID string set at creation; MarkNotificationRead finds rows by this value, not by Id.
    /// </summary>
    public string NotificationId { get; set; }
    public long UserId { get; set; }
    public string Title { get; set; }
    public string Message { get; set; }
    public string NotificationType { get; set; }
    public string Category { get; set; }
    public string Priority { get; set; }
    public bool IsRead { get; set; }
    public DateTime? ReadAt { get; set; }
    public DateTime CreatedAt { get; set; }
}

public class GetNotificationRequestDto : PagedRequestDto
{
    /// <summary>
    /// Null lists read and unread notifications alike.
    /// </summary>
    public bool? IsRead { get; set; }
}
