/*
 * Serves block streets through the CRUD base with no extra validation. The paged list and the
 * report share Filter, so both apply the same block and keyword conditions.
 */
using PribeVik.Application.Common.Services;
using PribeVik.Application.Esm.Interfaces;
using PribeVik.Application.Esm.Services.BlockStreets.Dtos;
using PribeVik.Common.Models.Responses;
using PribeVik.Domain.Esm;
using PribeVik.Infrastructure.Persistence;

namespace PribeVik.Application.Esm.Services.BlockStreets;

public class BlockStreetService(ApplicationDbContext db) : CrudService<BlockStreet>(db, "Block Street"), IBlockStreetService
{
    /// <summary>
    /// A null BlockId keeps streets of all blocks. An empty keyword keeps every street; otherwise a
    /// street matches when its Name or Code contains the keyword.
    /// </summary>
    private IQueryable<BlockStreet> Filter(GetBlockStreetListReqDto r) => Set.Where(s => (r.BlockId == null || s.BlockId == r.BlockId)
        && (string.IsNullOrEmpty(r.Keyword) || s.Name.Contains(r.Keyword) || s.Code.Contains(r.Keyword)));

    public Task<Response<CreateBlockStreetResDto>> CreateBlockStreetAsync(CreateBlockStreetReqDto r) => CreateAsync<CreateBlockStreetResDto>(r);
    public Task<Response<GetBlockStreetResDto>> GetBlockStreetByIdAsync(long id) => GetByIdAsync<GetBlockStreetResDto>(id);
    public Task<Response<ResponseListDto<GetBlockStreetListResDto>>> GetBlockStreetsAsync(GetBlockStreetListReqDto r) => GetListAsync<GetBlockStreetListResDto>(Filter(r), r);
    /// <summary>
    /// Format is passed unchanged to the base report method.
    /// </summary>
    public Task<Response<byte[]>> DownloadBlockStreetReportAsync(BlockStreetReportRequestDto r) => ReportAsync<GetBlockStreetListResDto>(Filter(r), r.Format);
    public Task<Response<bool>> UpdateBlockStreetAsync(long id, UpdateBlockStreetReqDto r) => UpdateAsync(id, r);
    public Task<Response<bool>> DeleteBlockStreetAsync(long id) => DeleteAsync(id);
}
