/*
 * Exposes create, read, list, update and delete endpoints for modules under api/ten/modules. Each
 * one forwards its bound input to the injected module service and returns the service's Response
 * wrapped in 200 OK.
 */
using PribeVik.Application.Ten.Interfaces;
using PribeVik.Application.Ten.Services.Modules.Dtos;
using PribeVik.Common.Models.Responses;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;

namespace PribeVik.WebAPI.Controllers.Ten
{
    /// <summary>
    /// This route replaces the base's api/[controller] template; its "/ten/" segment places these
    /// endpoints in the TEN Swagger document.
    /// </summary>
    [Route("api/ten/modules")]
    [ApiController]
    [Authorize]
    public class ModuleController : BaseController<ModuleController>
    {
        private readonly IModuleService _moduleService;

        public ModuleController(IModuleService moduleService)
        {
            _moduleService = moduleService;
        }

        [HttpPost]
        public async Task<ActionResult<Response<CreateModuleResDto>>> CreateModule([FromBody] CreateModuleReqDto request)
        {
            var result = await _moduleService.CreateModuleAsync(request);
            // The HTTP status is 200 whatever the service result holds; success or failure is
            // carried in the Response body.
            return Ok(result);
        }

        /// <summary>
        /// The id has no route constraint, so any single segment matches this template.
        /// </summary>
        [HttpGet("{id}")]
        public async Task<ActionResult<Response<GetModuleResDto>>> GetModuleById(long id)
        {
            var result = await _moduleService.GetModuleByIdAsync(id);
            return Ok(result);
        }

        [HttpGet]
        public async Task<ActionResult<Response<ResponseListDto<GetModuleListResDto>>>> GetModules([FromQuery] GetModuleListReqDto request)
        {
            var result = await _moduleService.GetModulesAsync(request);
            return Ok(result);
        }

        [HttpPut("{id}")]
        public async Task<ActionResult<Response<bool>>> UpdateModule(long id, [FromBody] UpdateModuleReqDto request)
        {
            var result = await _moduleService.UpdateModuleAsync(id, request);
            return Ok(result);
        }

        [HttpDelete("{id}")]
        public async Task<ActionResult<Response<bool>>> DeleteModule(long id)
        {
            var result = await _moduleService.DeleteModuleAsync(id);
            return Ok(result);
        }
    }
}
