/*
 * Declares the notification operations: creating one for a recipient, and listing or marking read
 * the notifications of the current user, each wrapped in a Response.
 */
using PribeVik.Application.Common.Services.Notifications.Dto;
using PribeVik.Common.Models.Responses;

namespace PribeVik.Application.Common.Interfaces;

public interface INotificationService
{
    Task<Response<GetNotificationResponseDto>> CreateNotification(CreateNotificationRequestDto request);
    Task<Response<ResponseListDto<GetNotificationResponseDto>>> GetNotifications(GetNotificationRequestDto request);
    Task<Response<bool>> MarkNotificationRead(string notificationId);
    Task<Response<bool>> MarkAllReadNotifications();
}
