/*
 * Map version CRUD on CrudService<MapVersion>. Creating a version numbers it within its map and
 * moves the current flag to it. Reads, updates and deletes are passed straight to the base.
 */
using Mapster;
using Microsoft.EntityFrameworkCore;
using PribeVik.Application.Common.Services;
using PribeVik.Application.Esm.Interfaces;
using PribeVik.Common.Models.Responses;
using PribeVik.Domain.Esm;
using PribeVik.Infrastructure.Persistence;
using PribeVik.Application.Esm.Services.MapVersions.Dtos;

namespace PribeVik.Application.Esm.Services.MapVersions;

public class MapVersionService(ApplicationDbContext db) : CrudService<MapVersion>(db, "Map Version"), IMapVersionService
{
    public async Task<Response<CreateMapVersionResDto>> CreateMapVersionAsync(CreateMapVersionReqDto r)
    {
        var version = r.Adapt<MapVersion>();
        // Loads every version of the same map so their IsCurrent flags can be cleared. These edits
        // are made on entities tracked by db and are not saved in this method.
        var others = await Set.Where(v => v.MapId == version.MapId).ToListAsync();
        others.ForEach(v => v.IsCurrent = false);
        // DefaultIfEmpty gives 0 for a map with no versions, so the first version is 1. With
        // existing versions 1 and 3, the new one is 4.
        version.VersionNo = others.Select(v => v.VersionNo).DefaultIfEmpty().Max() + 1;
        version.IsCurrent = true;
        return await CreateAsync<CreateMapVersionResDto>(version);
    }

    public Task<Response<GetMapVersionResDto>> GetMapVersionByIdAsync(long id) => GetByIdAsync<GetMapVersionResDto>(id);
    public Task<Response<ResponseListDto<GetMapVersionListResDto>>> GetMapVersionsAsync(GetMapVersionListReqDto r) =>
        GetListAsync<GetMapVersionListResDto>(Set.Where(v => r.MapId == null || v.MapId == r.MapId), r);
    public Task<Response<bool>> UpdateMapVersionAsync(long id, UpdateMapVersionReqDto r) => UpdateAsync(id, r);
    public Task<Response<bool>> DeleteMapVersionAsync(long id) => DeleteAsync(id);
}
