/*
 * Plot file CRUD on the shared base. It keeps file numbers unique, uses one filter for both lists
 * and reports, and supports batch reservation and release. Deletion is limited to Available or
 * Reserved files. MoveAsync changes a batch only when every file exists and is in the expected
 * status.
 */
using Mapster;
using Microsoft.EntityFrameworkCore;
using PribeVik.Application.Common.Services;
using PribeVik.Application.Esm.Interfaces;
using PribeVik.Application.Esm.Services.PlotFiles.Dtos;
using PribeVik.Common.Models.Responses;
using PribeVik.Domain.Esm;
using PribeVik.Infrastructure.Persistence;

namespace PribeVik.Application.Esm.Services.PlotFiles;

public class PlotFileService(ApplicationDbContext db) : CrudService<PlotFile>(db, "Plot file"), IPlotFileService
{
    private async Task<string> Validate(PlotFile file) =>
        await Set.AnyAsync(f => f.FileNo == file.FileNo && f.Id != file.Id) ? "FileNo already exists" : null;

    /// <summary>
    /// Every filter is optional: an empty keyword or a null value removes that condition. The
    /// keyword matches the file number or the plot number.
    /// </summary>
    private IQueryable<PlotFile> Filter(GetPlotFileListReqDto r) => Set.Where(f =>
        (string.IsNullOrEmpty(r.Keyword) || f.FileNo.Contains(r.Keyword) || f.PlotNo.Contains(r.Keyword)) &&
        (r.Status == null || f.Status == r.Status) && (r.BlockId == null || f.BlockId == r.BlockId) &&
        (r.PlotSizeId == null || f.PlotSizeId == r.PlotSizeId) && (r.PlotUseType == null || f.PlotUseType == r.PlotUseType));

    public Task<Response<CreatePlotFileResDto>> CreatePlotFileAsync(CreatePlotFileReqDto request) => CreateAsync<CreatePlotFileResDto>(request, Validate);

    public Task<Response<GetPlotFileResDto>> GetPlotFileByIdAsync(long id) => GetByIdAsync<GetPlotFileResDto>(id);

    public Task<Response<ResponseListDto<GetPlotFileListResDto>>> GetPlotFilesAsync(GetPlotFileListReqDto request) => GetListAsync<GetPlotFileListResDto>(Filter(request), request);

    public async Task<Response<List<PlotFileForMergeResDto>>> GetPlotFilesForMergeByCustomerAsync(long customerId) =>
        Response<List<PlotFileForMergeResDto>>.Success(await Set.Where(f => f.CustomerId == customerId && f.Status == PlotFileStatus.Booked)
            .ProjectToType<PlotFileForMergeResDto>().ToListAsync(), "Plot file list retrieved successfully");

    public Task<Response<byte[]>> DownloadPlotFileReportAsync(PlotFileReportRequestDto request) => ReportAsync<GetPlotFileListResDto>(Filter(request), request.Format);

    public Task<Response<bool>> UpdatePlotFileAsync(long id, UpdatePlotFileReqDto request) => UpdateAsync(id, request, Validate);

    public Task<Response<bool>> DeletePlotFileAsync(long id) => DeleteAsync(id, f => Task.FromResult(
        f.Status is PlotFileStatus.Available or PlotFileStatus.Reserved ? null : "Only available or reserved plot files can be deleted"));

    public Task<Response<bool>> ReservePlotFilesAsync(List<long> plotFileIds) => MoveAsync(plotFileIds, PlotFileStatus.Available, PlotFileStatus.Reserved);

    public Task<Response<bool>> ReleasePlotFilesAsync(List<long> plotFileIds) => MoveAsync(plotFileIds, PlotFileStatus.Reserved, PlotFileStatus.Available);

    private async Task<Response<bool>> MoveAsync(List<long> ids, PlotFileStatus from, PlotFileStatus to)
    {
        // An empty list is refused before any query runs.
        if (ids.Count == 0) return Response<bool>.Failure("No plot files given");
        var files = await Set.Where(f => ids.Contains(f.Id)).ToListAsync();
        // Duplicate ids count once. For ids [5, 5, 6], two files are expected, and if only file 5
        // exists the whole call fails with NotFound.
        if (files.Count < ids.Distinct().Count()) return Response<bool>.Failure(NotFound);
        var refused = files.Where(f => f.Status != from).Select(f => f.FileNo).ToList();
        // One file in the wrong status refuses the whole batch, and the message names every
        // refused FileNo. The status is shown by its enum name, as in "Plot files not Available:
        // ...".
        if (refused.Count > 0) return Response<bool>.Failure($"Plot files not {from}: {string.Join(", ", refused)}");
        files.ForEach(f => f.Status = to);
        // All status changes in the batch are written in one save.
        await Db.SaveChangesAsync();
        return Response<bool>.Success(true, $"Plot files {(to == PlotFileStatus.Reserved ? "reserved" : "released")} successfully");
    }
}
