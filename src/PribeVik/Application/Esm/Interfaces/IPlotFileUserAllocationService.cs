/*
 * Contract for allocations of plot files to users, using generic method names.
 * GetMyAllocationsAsync and GetListAsync take the same paged request. GetByPlotFileIdAsync returns
 * one plot file's allocations as a plain list, and every read uses one response DTO.
 */
using PribeVik.Application.Esm.Services.PlotFileUserAllocations.Dtos;
using PribeVik.Common.Models.Responses;

namespace PribeVik.Application.Esm.Interfaces;

public interface IPlotFileUserAllocationService
{
    Task<Response<PlotFileUserAllocationResDto>> CreateAsync(CreatePlotFileUserAllocationReqDto request);
    Task<Response<PlotFileUserAllocationResDto>> GetByIdAsync(long id);
    Task<Response<ResponseListDto<PlotFileUserAllocationResDto>>> GetMyAllocationsAsync(GetPlotFileUserAllocationListReqDto request);
    Task<Response<List<PlotFileUserAllocationResDto>>> GetByPlotFileIdAsync(long plotFileId);
    Task<Response<ResponseListDto<PlotFileUserAllocationResDto>>> GetListAsync(GetPlotFileUserAllocationListReqDto request);
    Task<Response<bool>> UpdateAsync(long id, UpdatePlotFileUserAllocationReqDto request);
    Task<Response<bool>> DeleteAsync(long id);
}
