/*
 * Lists, looks up, creates, activates or deactivates, and deletes roles for authenticated callers.
 * Each action forwards its input to the injected role service and returns the result in a 200 OK.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using PribeVik.Application.Iam.Interfaces;
using PribeVik.Application.Iam.Services.Roles.Dto;
using PribeVik.Common.Models.Responses;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;

namespace PribeVik.WebAPI.Controllers.Iam;

[Route("api/iam/roles")]
[ApiController]
[Authorize]
public class RolesController : BaseController<RolesController>
{
    private readonly IRoleService _roleService;

    public RolesController(IRoleService roleService)
    {
        _roleService = roleService;
    }

    [HttpGet]
    public async Task<ActionResult<Response<ResponseListDto<GetRolesResponseDto>>>> GetRoles([FromQuery] GetRolesRequestDto request)
    {
        var response = await _roleService.GetRoles(request);
        return Ok(response);
    }

    /// <summary>
    /// Takes no parameters and returns a lookup DTO type from the Accounts namespace rather than
    /// the Roles one.
    /// </summary>
    [HttpGet("lookups")]
    public async Task<ActionResult<Response<List<PribeVik.Application.Iam.Services.Accounts.Dto.RoleLookupDto>>>> GetRoleLookups()
    {
        var response = await _roleService.GetRoleLookups();
        return Ok(response);
    }

    [HttpPost]
    public async Task<ActionResult<Response<bool>>> CreateRole([FromBody] CreateRoleRequestDto request)
    {
        var response = await _roleService.CreateRole(request);
        return Ok(response);
    }

    /// <summary>
    /// No body is accepted, so the caller cannot choose the target state; the service decides it
    /// from the id alone.
    /// </summary>
    [HttpPut("{id}/activate-deactivate")]
    public async Task<ActionResult<Response<bool>>> ActivateDeactivateRole([FromRoute] long id)
    {
        var response = await _roleService.ActivateDeactivateRole(id);
        return Ok(response);
    }

    [HttpDelete("{id}")]
    public async Task<ActionResult<Response<bool>>> DeleteRole([FromRoute] long id)
    {
        var response = await _roleService.DeleteRole(id);
        return Ok(response);
    }
}
