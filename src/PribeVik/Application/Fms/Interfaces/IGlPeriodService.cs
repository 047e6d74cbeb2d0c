/*
 * Contract for GL period CRUD. Create returns its own result DTO, the list is paged through
 * GetGlPeriodListReqDto, and update and delete return a bool response.
 */
using PribeVik.Application.Fms.Services.GlPeriods.Dtos;
using PribeVik.Common.Models.Responses;

namespace PribeVik.Application.Fms.Interfaces;

public interface IGlPeriodService
{
    Task<Response<CreateGlPeriodResDto>> CreateAsync(CreateGlPeriodReqDto request);
    Task<Response<GetGlPeriodResDto>> GetByIdAsync(long id);
    Task<Response<ResponseListDto<GetGlPeriodListResDto>>> GetListAsync(GetGlPeriodListReqDto request);
    Task<Response<bool>> UpdateAsync(long id, UpdateGlPeriodReqDto request);
    Task<Response<bool>> DeleteAsync(long id);
}
