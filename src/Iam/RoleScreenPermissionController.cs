/*
 * Create, read, list, update and delete role screen permissions, and set single permission flags,
 * all for authenticated callers only. Every action hands its route id and bound DTO to the
 * injected service unchanged and wraps the service result in a 200 OK. Failures therefore have to
 * be read from the Response envelope rather than from the HTTP status. The five PATCH routes share
 * one body type and differ only in the service method they call.
 */
using System.Threading.Tasks;
using PribeVik.Application.Iam.Interfaces;
using PribeVik.Application.Iam.Services.Roles.Dto;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;

namespace PribeVik.WebAPI.Controllers.Iam;

/// <summary>
/// The class-level Authorize applies to every action below, so no route here is anonymous.
/// </summary>
[Route("api/iam/role-screen-permissions")]
[ApiController]
[Authorize]
public class RoleScreenPermissionController : BaseController<RoleScreenPermissionController>
{
    private readonly IRoleScreenPermissionService _roleScreenPermissionService;

    public RoleScreenPermissionController(
        IRoleScreenPermissionService roleScreenPermissionService)
    {
        _roleScreenPermissionService = roleScreenPermissionService;
    }

    /// <summary>
    /// The create call returns the full permission DTO, while update, delete and the flag setters
    /// return only a boolean.
    /// </summary>
    [HttpPost]
    public async Task<ActionResult<PribeVik.Common.Models.Responses.Response<GetRoleScreenPermissionResponseDto>>> CreateRoleScreenPermission(
        [FromBody] CreateRoleScreenPermissionRequestDto request)
    {
        var response = await _roleScreenPermissionService.CreateRoleScreenPermissionAsync(request);
        return Ok(response);
    }

    /// <summary>
    /// The id is bound from the route as a long; a value that does not parse fails model binding
    /// before the service is reached.
    /// </summary>
    [HttpGet("{id}")]
    public async Task<ActionResult<PribeVik.Common.Models.Responses.Response<GetRoleScreenPermissionResponseDto>>> GetRoleScreenPermissionById(long id)
    {
        var response = await _roleScreenPermissionService.GetRoleScreenPermissionByIdAsync(id);
        return Ok(response);
    }

    /// <summary>
    /// The list filters are bound from the query string into GetRoleScreenPermissionListRequestDto,
    /// and the results come back wrapped in a ResponseListDto.
    /// </summary>
    [HttpGet]
    public async Task<ActionResult<PribeVik.Common.Models.Responses.Response<PribeVik.Common.Models.Responses.ResponseListDto<GetRoleScreenPermissionListResponseDto>>>> GetRoleScreenPermissions(
        [FromQuery] GetRoleScreenPermissionListRequestDto request)
    {
        var response = await _roleScreenPermissionService.GetRoleScreenPermissionsAsync(request);
        return Ok(response);
    }

    /// <summary>
    /// The record id comes from the route, not from the body, so the body DTO does not select which
    /// record is updated.
    /// </summary>
    [HttpPut("{id}")]
    public async Task<ActionResult<PribeVik.Common.Models.Responses.Response<bool>>> UpdateRoleScreenPermission(
        long id,
        [FromBody] UpdateRoleScreenPermissionRequestDto request)
    {
        var response = await _roleScreenPermissionService.UpdateRoleScreenPermissionAsync(id, request);
        return Ok(response);
    }

    /// <summary>
    /// The service's boolean result is returned with 200 even when it reports that nothing was
    /// deleted.
    /// </summary>
    [HttpDelete("{id}")]
    public async Task<ActionResult<PribeVik.Common.Models.Responses.Response<bool>>> DeleteRoleScreenPermission(long id)
    {
        var response = await _roleScreenPermissionService.DeleteRoleScreenPermissionAsync(id);
        return Ok(response);
    }

    /// <summary>
    /// Each PATCH route changes one flag through its own service method, leaving the other flags to
    /// the service; all five take the same UpdatePermissionValueRequestDto.
    /// </summary>
    [HttpPatch("{id}/can-view")]
    public async Task<ActionResult<PribeVik.Common.Models.Responses.Response<bool>>> UpdateCanView(
        long id,
        [FromBody] UpdatePermissionValueRequestDto request)
    {
        var response = await _roleScreenPermissionService.UpdateCanViewAsync(id, request);
        return Ok(response);
    }

    [HttpPatch("{id}/can-create")]
    public async Task<ActionResult<PribeVik.Common.Models.Responses.Response<bool>>> UpdateCanCreate(
        long id,
        [FromBody] UpdatePermissionValueRequestDto request)
    {
        var response = await _roleScreenPermissionService.UpdateCanCreateAsync(id, request);
        return Ok(response);
    }

    [HttpPatch("{id}/can-edit")]
    public async Task<ActionResult<PribeVik.Common.Models.Responses.Response<bool>>> UpdateCanEdit(
        long id,
        [FromBody] UpdatePermissionValueRequestDto request)
    {
        var response = await _roleScreenPermissionService.UpdateCanEditAsync(id, request);
        return Ok(response);
    }

    [HttpPatch("{id}/can-delete")]
    public async Task<ActionResult<PribeVik.Common.Models.Responses.Response<bool>>> UpdateCanDelete(
        long id,
        [FromBody] UpdatePermissionValueRequestDto request)
    {
        var response = await _roleScreenPermissionService.UpdateCanDeleteAsync(id, request);
        return Ok(response);
    }

    /// <summary>
    /// This is the last of the five flag routes; adding another flag means adding a route and a
    /// service method in the same shape.
    /// </summary>
    [HttpPatch("{id}/can-export")]
    public async Task<ActionResult<PribeVik.Common.Models.Responses.Response<bool>>> UpdateCanExport(
        long id,
        [FromBody] UpdatePermissionValueRequestDto request)
    {
        var response = await _roleScreenPermissionService.UpdateCanExportAsync(id, request);
        return Ok(response);
    }
}
