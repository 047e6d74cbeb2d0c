/*
 * Plot size CRUD passed straight to the shared base. Only the list and the report add a filter,
 * and create and update run no extra check.
 */
using PribeVik.Application.Common.Services;
using PribeVik.Application.Esm.Interfaces;
using PribeVik.Application.Esm.Services.PlotSizes.Dtos;
using PribeVik.Common.Models.Responses;
using PribeVik.Domain.Esm;
using PribeVik.Infrastructure.Persistence;

namespace PribeVik.Application.Esm.Services.PlotSizes;

public class PlotSizeService(ApplicationDbContext db) : CrudService<PlotSize>(db, "Plot Size"), IPlotSizeService
{
    /// <summary>
    /// An empty keyword lists every size; otherwise the name must contain the keyword. The same
    /// query feeds both the paged list and the report, so they show the same rows.
    /// </summary>
    private IQueryable<PlotSize> Filter(GetPlotSizeListReqDto r) => Set.Where(p => string.IsNullOrEmpty(r.Keyword) || p.Name.Contains(r.Keyword));

    public Task<Response<CreatePlotSizeResDto>> CreatePlotSizeAsync(CreatePlotSizeReqDto r) => CreateAsync<CreatePlotSizeResDto>(r);
    public Task<Response<GetPlotSizeResDto>> GetPlotSizeByIdAsync(long id) => GetByIdAsync<GetPlotSizeResDto>(id);
    public Task<Response<ResponseListDto<GetPlotSizeListResDto>>> GetPlotSizesAsync(GetPlotSizeListReqDto r) => GetListAsync<GetPlotSizeListResDto>(Filter(r), r);
    public Task<Response<byte[]>> DownloadPlotSizeReportAsync(PlotSizeReportRequestDto r) => ReportAsync<GetPlotSizeListResDto>(Filter(r), r.Format);
    public Task<Response<bool>> UpdatePlotSizeAsync(long id, UpdatePlotSizeReqDto r) => UpdateAsync(id, r);
    public Task<Response<bool>> DeletePlotSizeAsync(long id) => DeleteAsync(id);
}
