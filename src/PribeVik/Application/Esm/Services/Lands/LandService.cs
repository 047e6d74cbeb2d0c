using PribeVik.Application.Common.Services;
using PribeVik.Application.Esm.Interfaces;
using PribeVik.Application.Esm.Services.Dtos;
using PribeVik.Common.Models.Responses;
using PribeVik.Domain.Esm;
using PribeVik.Infrastructure.Persistence;

namespace PribeVik.Application.Esm.Services.Lands;

public class LandService(ApplicationDbContext db) : CrudService<Land>(db, "Land"), ILandService
{
    public Task<Response<CreateLandResDto>> CreateLandAsync(CreateLandReqDto request) => CreateAsync<CreateLandResDto>(request);
    public Task<Response<GetLandResponseDto>> GetLandByIdAsync(long id) => GetByIdAsync<GetLandResponseDto>(id);
    public Task<Response<ResponseListDto<GetLandListResponseDto>>> GetLandsAsync(GetLandListRequestDto request) =>
        GetListAsync<GetLandListResponseDto>(Set.Where(l => string.IsNullOrEmpty(request.Keyword) || l.Name.Contains(request.Keyword) || l.Location.Contains(request.Keyword)), request);
    public Task<Response<bool>> UpdateLandAsync(long id, UpdateLandReqDto request) => UpdateAsync(id, request);
    public Task<Response<bool>> DeleteLandAsync(long id) => DeleteAsync(id);
}
