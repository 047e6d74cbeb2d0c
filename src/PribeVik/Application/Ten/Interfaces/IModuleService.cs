/*
 * Contract for module catalogue CRUD: create, fetch one, page through with a keyword, update and
 * delete, each answered with a Response carrying a success flag and message.
 */
using PribeVik.Application.Ten.Services.Modules.Dtos;
using PribeVik.Common.Models.Responses;

namespace PribeVik.Application.Ten.Interfaces;

public interface IModuleService
{
    Task<Response<CreateModuleResDto>> CreateModuleAsync(CreateModuleReqDto request);
    Task<Response<GetModuleResDto>> GetModuleByIdAsync(long id);
    Task<Response<ResponseListDto<GetModuleListResDto>>> GetModulesAsync(GetModuleListReqDto request);
    Task<Response<bool>> UpdateModuleAsync(long id, UpdateModuleReqDto request);
    Task<Response<bool>> DeleteModuleAsync(long id);
}
