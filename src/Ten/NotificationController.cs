/*
 * Serves the notification endpoints under api/ten/notifications: a filtered list, create, mark one
 * as read, and mark all as read. Each action awaits the common notification service and returns
 * its Response wrapped in 200 OK.
 */
using PribeVik.Application.Common.Interfaces;
using PribeVik.Application.Common.Services.Notifications.Dto;
using PribeVik.Common.Models.Responses;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;

namespace PribeVik.WebAPI.Controllers.Ten
{
    [Route("api/ten/notifications")]
    [ApiController]
    [Authorize]
    public class NotificationController : BaseController<NotificationController>
    {
        private readonly INotificationService _notificationService;

        public NotificationController(INotificationService notificationService)
        {
            _notificationService = notificationService;
        }

        [HttpGet]
        public async Task<ActionResult<Response<ResponseListDto<GetNotificationResponseDto>>>> GetNotifications([FromQuery] GetNotificationRequestDto request)
        {
            var result = await _notificationService.GetNotifications(request);
            return Ok(result);
        }

        [HttpPost]
        public async Task<ActionResult<Response<GetNotificationResponseDto>>> CreateNotification([FromBody] CreateNotificationRequestDto request)
        {
            var result = await _notificationService.CreateNotification(request);
            return Ok(result);
        }

        /// <summary>
        /// Notification ids are strings here, unlike the numeric ids of the other ten controllers,
        /// and marking one read is a POST on a sub-path of its id.
        /// </summary>
        [HttpPost("{notificationId}/read")]
        public async Task<ActionResult<Response<bool>>> MarkNotificationRead(string notificationId)
        {
            var result = await _notificationService.MarkNotificationRead(notificationId);
            return Ok(result);
        }

        /// <summary>
        /// This literal cannot clash with "{notificationId}/read", which needs two segments. No
        /// user or id is passed, so the service alone decides which notifications it marks.
        /// </summary>
        [HttpPost("mark-all-read")]
        public async Task<ActionResult<Response<bool>>> MarkAllReadNotifications()
        {
            var result = await _notificationService.MarkAllReadNotifications();
            return Ok(result);
        }
    }
}
