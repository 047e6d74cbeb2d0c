/*
 * Contract for listing roles, role lookups for pickers, creating roles, toggling their active
 * state and deleting them.
 */
using PribeVik.Application.Iam.Services.Accounts.Dto;
using PribeVik.Application.Iam.Services.Roles.Dto;
using PribeVik.Common.Models.Responses;

namespace PribeVik.Application.Iam.Interfaces;

public interface IRoleService
{
    Task<Response<ResponseListDto<GetRolesResponseDto>>> GetRoles(GetRolesRequestDto request);
    Task<Response<List<RoleLookupDto>>> GetRoleLookups();
    Task<Response<bool>> CreateRole(CreateRoleRequestDto request);
    Task<Response<bool>> ActivateDeactivateRole(long id);
    Task<Response<bool>> DeleteRole(long id);
}
