/*
 * Tenant-scoped message to one user with a title, free-text type, category and priority, and a
 * read flag and time; NotificationId is a string apart from the numeric Id.
 */
using PribeVik.Domain.Common;

namespace PribeVik.Domain.Ten;

public class Notification : TenantEntity
{
    public string NotificationId { get; set; }
    public long UserId { get; set; }
    public string Title { get; set; }
    public string Message { get; set; }
    public string NotificationType { get; set; }
    public string Category { get; set; }
    public string Priority { get; set; }
    public bool IsRead { get; set; }
    public DateTime? ReadAt { get; set; }
}
