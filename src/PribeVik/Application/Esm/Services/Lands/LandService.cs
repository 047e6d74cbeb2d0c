/*
 * Land CRUD delegated to CrudService<Land>, with "Land" as the entity label. Only the list adds
 * its own filter, and there is no report method.
 */
using PribeVik.Application.Common.Services;
using PribeVik.Application.Esm.Interfaces;
using PribeVik.Application.Esm.Services.Dtos;
using PribeVik.Common.Models.Responses;
using PribeVik.Domain.Esm;
using PribeVik.Infrastructure.Persistence;

namespace PribeVik.Application.Esm.Services.Lands;

public class LandService(ApplicationDbContext db) : CrudService<Land>(db, "Land"), ILandService
{
    public Task<Response<CreateLandResDto>> CreateLandAsync(CreateLandReqDto r) => CreateAsync<CreateLandResDto>(r);
    public Task<Response<GetLandResponseDto>> GetLandByIdAsync(long id) => GetByIdAsync<GetLandResponseDto>(id);
    /// <summary>
    /// A null or empty Keyword returns every land; otherwise the Keyword must appear within Name or
    /// Location.
    /// </summary>
    public Task<Response<ResponseListDto<GetLandListResponseDto>>> GetLandsAsync(GetLandListRequestDto r) =>
        GetListAsync<GetLandListResponseDto>(Set.Where(l => string.IsNullOrEmpty(r.Keyword) || l.Name.Contains(r.Keyword) || l.Location.Contains(r.Keyword)), r);
    public Task<Response<bool>> UpdateLandAsync(long id, UpdateLandReqDto r) => UpdateAsync(id, r);
    public Task<Response<bool>> DeleteLandAsync(long id) => DeleteAsync(id);
}
