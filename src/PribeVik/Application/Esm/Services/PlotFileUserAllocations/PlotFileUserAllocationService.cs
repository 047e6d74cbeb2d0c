/*
 * Allocates plot files to users on top of the shared CRUD base. Create and update go through
 * Validate, which requires the file and the user to exist and refuses a second active allocation
 * of the same file to the same user. Both list methods share Filter. The "my" list pins the user
 * to the signed-in one, while the general list takes the user from the request, where null means
 * all users.
 */
using Mapster;
using Microsoft.EntityFrameworkCore;
using PribeVik.Application.Common.Services;
using PribeVik.Application.Esm.Interfaces;
using PribeVik.Application.Esm.Services.PlotFileUserAllocations.Dtos;
using PribeVik.Application.Iam.Interfaces;
using PribeVik.Common.Models.Responses;
using PribeVik.Domain.Esm;
using PribeVik.Infrastructure.Persistence;

namespace PribeVik.Application.Esm.Services.PlotFileUserAllocations;

public class PlotFileUserAllocationService(ApplicationDbContext db, ICurrentUserService currentUser)
    : CrudService<PlotFileUserAllocation>(db, "Allocation"), IPlotFileUserAllocationService
{
    private async Task<string> Validate(PlotFileUserAllocation a) =>
        !await Db.PlotFiles.AnyAsync(f => f.Id == a.PlotFileId) ? "Plot file not found"
        : !await Db.Users.AnyAsync(u => u.Id == a.UserId) ? "User not found"
        : a.IsActive && await Set.AnyAsync(x => x.Id != a.Id && x.PlotFileId == a.PlotFileId && x.UserId == a.UserId && x.IsActive)
            ? "Plot file is already allocated to this user" : null;

    /// <summary>
    /// The keyword matches the file number or the notes. An empty keyword, or a null userId or
    /// PlotFileId, drops that condition.
    /// </summary>
    private IQueryable<PlotFileUserAllocation> Filter(GetPlotFileUserAllocationListReqDto r, long? userId) => Set.Where(a =>
        (string.IsNullOrEmpty(r.Keyword) || a.PlotFile.FileNo.Contains(r.Keyword) || a.Notes.Contains(r.Keyword)) &&
        (userId == null || a.UserId == userId) && (r.PlotFileId == null || a.PlotFileId == r.PlotFileId));

    public async Task<Response<PlotFileUserAllocationResDto>> CreateAsync(CreatePlotFileUserAllocationReqDto request)
    {
        var allocation = request.Adapt<PlotFileUserAllocation>();
        // AllocatedAt is stamped here in UTC before the entity is handed to the base create.
        allocation.AllocatedAt = DateTime.UtcNow;
        var created = await CreateAsync<CreatePlotFileUserAllocationReqDto>(allocation, Validate);
        // On success, the allocation is read back by its Id as a full response, with file number
        // and user name, and keeps the create call's message. On failure, only the message is
        // passed on.
        return created.IsSuccess
            ? Response<PlotFileUserAllocationResDto>.Success((await GetByIdAsync(allocation.Id)).Result, created.Message)
            : Response<PlotFileUserAllocationResDto>.Failure(created.Message);
    }

    public Task<Response<PlotFileUserAllocationResDto>> GetByIdAsync(long id) => GetByIdAsync<PlotFileUserAllocationResDto>(id);

    public Task<Response<ResponseListDto<PlotFileUserAllocationResDto>>> GetMyAllocationsAsync(GetPlotFileUserAllocationListReqDto request) =>
        GetListAsync<PlotFileUserAllocationResDto>(Filter(request, currentUser.UserId), request);

    public async Task<Response<List<PlotFileUserAllocationResDto>>> GetByPlotFileIdAsync(long plotFileId) =>
        Response<List<PlotFileUserAllocationResDto>>.Success(await Set.Where(a => a.PlotFileId == plotFileId).OrderByDescending(a => a.Id)
            .ProjectToType<PlotFileUserAllocationResDto>().ToListAsync(), "Allocation list retrieved successfully");

    public Task<Response<ResponseListDto<PlotFileUserAllocationResDto>>> GetListAsync(GetPlotFileUserAllocationListReqDto request) =>
        GetListAsync<PlotFileUserAllocationResDto>(Filter(request, request.UserId), request);

    public Task<Response<bool>> UpdateAsync(long id, UpdatePlotFileUserAllocationReqDto request) => UpdateAsync(id, request, Validate);

    public Task<Response<bool>> DeleteAsync(long id) => base.DeleteAsync(id);
}
