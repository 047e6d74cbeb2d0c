/*
 * Contract for GL account CRUD. Create returns its own result DTO, the list is paged through
 * GetGlAccountListReqDto, and update and delete return a bool response.
 */
using PribeVik.Application.Fms.Services.GlAccounts.Dtos;
using PribeVik.Common.Models.Responses;

namespace PribeVik.Application.Fms.Interfaces;

public interface IGlAccountService
{
    Task<Response<CreateGlAccountResDto>> CreateAsync(CreateGlAccountReqDto request);
    Task<Response<GetGlAccountResDto>> GetByIdAsync(long id);
    Task<Response<ResponseListDto<GetGlAccountListResDto>>> GetListAsync(GetGlAccountListReqDto request);
    Task<Response<bool>> UpdateAsync(long id, UpdateGlAccountReqDto request);
    Task<Response<bool>> DeleteAsync(long id);
}
