/*
 * Map CRUD on CrudService<Map>, labelled "Map", where every method delegates to the base. The list
 * and the report share Filter, so both apply the same keyword rule.
 */
using PribeVik.Application.Common.Services;
using PribeVik.Application.Esm.Interfaces;
using PribeVik.Application.Esm.Services.Maps.Dtos;
using PribeVik.Common.Models.Responses;
using PribeVik.Domain.Esm;
using PribeVik.Infrastructure.Persistence;

namespace PribeVik.Application.Esm.Services.Maps;

public class MapService(ApplicationDbContext db) : CrudService<Map>(db, "Map"), IMapService
{
    /// <summary>
    /// A null or empty Keyword matches every map; otherwise Name must contain it.
    /// </summary>
    private IQueryable<Map> Filter(GetMapListReqDto r) => Set.Where(m => string.IsNullOrEmpty(r.Keyword) || m.Name.Contains(r.Keyword));

    public Task<Response<CreateMapResDto>> CreateMapAsync(CreateMapReqDto r) => CreateAsync<CreateMapResDto>(r);
    public Task<Response<GetMapResDto>> GetMapByIdAsync(long id) => GetByIdAsync<GetMapResDto>(id);
    public Task<Response<ResponseListDto<GetMapListResDto>>> GetMapsAsync(GetMapListReqDto r) => GetListAsync<GetMapListResDto>(Filter(r), r);
    /// <summary>
    /// Format is passed through as given, so the base ReportAsync handles any unknown value.
    /// </summary>
    public Task<Response<byte[]>> DownloadMapReportAsync(MapReportRequestDto r) => ReportAsync<GetMapListResDto>(Filter(r), r.Format);
    public Task<Response<bool>> UpdateMapAsync(long id, UpdateMapReqDto r) => UpdateAsync(id, r);
    public Task<Response<bool>> DeleteMapAsync(long id) => DeleteAsync(id);
}
