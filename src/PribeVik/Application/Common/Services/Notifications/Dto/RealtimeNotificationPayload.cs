/*
 * Shape pushed to clients as notificationReceived; NotificationService fills Timestamp from
 * CreatedAt and sends an empty Metadata dictionary.
 */
namespace PribeVik.Application.Common.Services.Notifications.Dto;

public class RealtimeNotificationPayload
{
    public string NotificationType { get; set; }
    public string Category { get; set; }
    public string Title { get; set; }
    public string Message { get; set; }
    public string Priority { get; set; }
    public DateTime Timestamp { get; set; }
    public string NotificationId { get; set; }
    public Dictionary<string, object> Metadata { get; set; }
}
