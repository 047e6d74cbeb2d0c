/*
 * Serves blocks through the CRUD base and passes Validate on create and update to keep block codes
 * unique. The paged list and the report share Filter, so both narrow by land and keyword the same
 * way.
 */
using Microsoft.EntityFrameworkCore;
using PribeVik.Application.Common.Services;
using PribeVik.Application.Esm.Interfaces;
using PribeVik.Common.Models.Responses;
using PribeVik.Domain.Esm;
using PribeVik.Infrastructure.Persistence;
using PribeVik.Application.Esm.Services.Blocks.Dtos;

namespace PribeVik.Application.Esm.Services.Blocks;

public class BlockService(ApplicationDbContext db) : CrudService<Block>(db, "Block"), IBlockService
{
    /// <summary>
    /// A null Code skips the check, so any number of blocks may have no code. Otherwise a code held
    /// by a block with a different Id is rejected, which lets an update keep its own code.
    /// </summary>
    private async Task<string> Validate(Block block) =>
        block.Code != null && await Set.AnyAsync(b => b.Code == block.Code && b.Id != block.Id) ? "Code already exists" : null;
    private IQueryable<Block> Filter(GetBlockListReqDto r) => Set.Where(b => (r.LandId == null || b.LandId == r.LandId)
        && (string.IsNullOrEmpty(r.Keyword) || b.Name.Contains(r.Keyword) || b.Code.Contains(r.Keyword)));

    public Task<Response<CreateBlockResDto>> CreateBlockAsync(CreateBlockReqDto r) => CreateAsync<CreateBlockResDto>(r, Validate);
    public Task<Response<GetBlockResDto>> GetBlockByIdAsync(long id) => GetByIdAsync<GetBlockResDto>(id);
    public Task<Response<ResponseListDto<GetBlockListResDto>>> GetBlocksAsync(GetBlockListReqDto r) => GetListAsync<GetBlockListResDto>(Filter(r), r);
    public Task<Response<byte[]>> DownloadBlockReportAsync(BlockReportRequestDto r) => ReportAsync<GetBlockListResDto>(Filter(r), r.Format);
    public Task<Response<bool>> UpdateBlockAsync(long id, UpdateBlockReqDto r) => UpdateAsync(id, r, Validate);
    public Task<Response<bool>> DeleteBlockAsync(long id) => DeleteAsync(id);
}
