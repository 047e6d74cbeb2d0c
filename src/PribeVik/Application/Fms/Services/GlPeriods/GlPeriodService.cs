/*
 * Period CRUD on CrudService. Create and update validate the range, the list searches by name, and
 * delete uses the base behaviour unchanged.
 */
using Microsoft.EntityFrameworkCore;
using PribeVik.Application.Common.Services;
using PribeVik.Application.Fms.Interfaces;
using PribeVik.Application.Fms.Services.GlPeriods.Dtos;
using PribeVik.Common.Models.Responses;
using PribeVik.Domain.Fms;
using PribeVik.Infrastructure.Persistence;

namespace PribeVik.Application.Fms.Services.GlPeriods;

public class GlPeriodService(ApplicationDbContext db) : CrudService<GlPeriod>(db, "GL period"), IGlPeriodService
{
    /// <summary>
    /// Rejects a start that is not before its end, so a period cannot start and end on the same
    /// moment. Overlap with any other period is then checked with inclusive bounds. Example: an
    /// existing period of days 1–31 and a new one of days 31–59 overlap, since 1 &lt;= 59 and 31
    /// &gt;= 31, so the new period must start on day 32.
    /// </summary>
    private async Task<string> Validate(GlPeriod p) =>
        p.StartDate >= p.EndDate ? "Start date must be before end date"
        : await Set.AnyAsync(x => x.Id != p.Id && x.StartDate <= p.EndDate && x.EndDate >= p.StartDate) ? "Period overlaps another period" : null;

    public Task<Response<CreateGlPeriodResDto>> CreateAsync(CreateGlPeriodReqDto request) => base.CreateAsync<CreateGlPeriodResDto>(request, Validate);
    public Task<Response<GetGlPeriodResDto>> GetByIdAsync(long id) => base.GetByIdAsync<GetGlPeriodResDto>(id);
    public Task<Response<ResponseListDto<GetGlPeriodListResDto>>> GetListAsync(GetGlPeriodListReqDto request) =>
        base.GetListAsync<GetGlPeriodListResDto>(string.IsNullOrEmpty(request.Keyword) ? Set : Set.Where(x => x.Name.Contains(request.Keyword)), request);
    public Task<Response<bool>> UpdateAsync(long id, UpdateGlPeriodReqDto request) => base.UpdateAsync(id, request, Validate);
    public Task<Response<bool>> DeleteAsync(long id) => base.DeleteAsync(id);
}
