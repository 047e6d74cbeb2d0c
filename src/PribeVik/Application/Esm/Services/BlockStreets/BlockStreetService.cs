using PribeVik.Application.Common.Services;
using PribeVik.Application.Esm.Interfaces;
using PribeVik.Application.Esm.Services.BlockStreets.Dtos;
using PribeVik.Common.Models.Responses;
using PribeVik.Domain.Esm;
using PribeVik.Infrastructure.Persistence;

namespace PribeVik.Application.Esm.Services.BlockStreets;

public class BlockStreetService(ApplicationDbContext db) : CrudService<BlockStreet>(db, "Block street"), IBlockStreetService
{
    private IQueryable<BlockStreet> Filter(GetBlockStreetListReqDto r) => Set.Where(s => (r.BlockId == null || s.BlockId == r.BlockId)
        && (string.IsNullOrEmpty(r.Keyword) || s.Name.Contains(r.Keyword) || s.Code.Contains(r.Keyword)));

    public Task<Response<CreateBlockStreetResDto>> CreateBlockStreetAsync(CreateBlockStreetReqDto request) => CreateAsync<CreateBlockStreetResDto>(request);
    public Task<Response<GetBlockStreetResDto>> GetBlockStreetByIdAsync(long id) => GetByIdAsync<GetBlockStreetResDto>(id);
    public Task<Response<ResponseListDto<GetBlockStreetListResDto>>> GetBlockStreetsAsync(GetBlockStreetListReqDto request) => GetListAsync<GetBlockStreetListResDto>(Filter(request), request);
    public Task<Response<byte[]>> DownloadBlockStreetReportAsync(BlockStreetReportRequestDto request) => ReportAsync<GetBlockStreetListResDto>(Filter(request), request.Format);
    public Task<Response<bool>> UpdateBlockStreetAsync(long id, UpdateBlockStreetReqDto request) => UpdateAsync(id, request);
    public Task<Response<bool>> DeleteBlockStreetAsync(long id) => DeleteAsync(id);
}
