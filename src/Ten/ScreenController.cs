/*
 * Exposes CRUD endpoints for screens under api/ten/screens, in the same shape as the module
 * controller. Each action hands its route id, query or body DTO to the injected screen service and
 * returns the service's Response inside 200 OK.
 */
using PribeVik.Application.Ten.Interfaces;
using PribeVik.Application.Ten.Services.Screens.Dtos;
using PribeVik.Common.Models.Responses;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;

namespace PribeVik.WebAPI.Controllers.Ten
{
    /// <summary>
    /// This explicit route overrides the base template; the "/ten/" segment ties these endpoints to
    /// the TEN tag and document.
    /// </summary>
    [Route("api/ten/screens")]
    [ApiController]
    [Authorize]
    public class ScreenController : BaseController<ScreenController>
    {
        private readonly IScreenService _screenService;

        public ScreenController(IScreenService screenService)
        {
            _screenService = screenService;
        }

        [HttpPost]
        public async Task<ActionResult<Response<CreateScreenResDto>>> CreateScreen([FromBody] CreateScreenReqDto request)
        {
            var result = await _screenService.CreateScreenAsync(request);
            return Ok(result);
        }

        [HttpGet("{id}")]
        public async Task<ActionResult<Response<GetScreenResDto>>> GetScreenById(long id)
        {
            var result = await _screenService.GetScreenByIdAsync(id);
            return Ok(result);
        }

        [HttpGet]
        public async Task<ActionResult<Response<ResponseListDto<GetScreenListResDto>>>> GetScreens([FromQuery] GetScreenListReqDto request)
        {
            var result = await _screenService.GetScreensAsync(request);
            return Ok(result);
        }

        /// <summary>
        /// The id comes from the route and the changes from the body; the service receives both
        /// separately.
        /// </summary>
        [HttpPut("{id}")]
        public async Task<ActionResult<Response<bool>>> UpdateScreen(long id, [FromBody] UpdateScreenReqDto request)
        {
            var result = await _screenService.UpdateScreenAsync(id, request);
            // The result is a Response<bool>; a false value still goes out as HTTP 200.
            return Ok(result);
        }

        [HttpDelete("{id}")]
        public async Task<ActionResult<Response<bool>>> DeleteScreen(long id)
        {
            var result = await _screenService.DeleteScreenAsync(id);
            return Ok(result);
        }
    }
}
