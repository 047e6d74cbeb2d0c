/*
 * Screen catalogue CRUD on the shared CrudService, validating that the parent module exists and
 * that codes are unique, and listing with optional module and keyword filters.
 */
using Microsoft.EntityFrameworkCore;
using PribeVik.Application.Common.Services;
using PribeVik.Application.Ten.Interfaces;
using PribeVik.Application.Ten.Services.Screens.Dtos;
using PribeVik.Common.Models.Responses;
using PribeVik.Domain.Ten;
using PribeVik.Infrastructure.Persistence;

namespace PribeVik.Application.Ten.Services.Screens;

public class ScreenService(ApplicationDbContext db) : CrudService<Screen>(db, "Screen"), IScreenService
{
    /// <summary>
    /// Checks run in order, so a screen pointing at a missing module reports that even when its
    /// code is also taken; excluding its own Id lets an update keep its Code.
    /// </summary>
    private async Task<string> Validate(Screen screen) =>
        !await Db.Modules.AnyAsync(m => m.Id == screen.ModuleId) ? "Module not found"
        : await Set.AnyAsync(s => s.Id != screen.Id && s.Code == screen.Code) ? "Code already exists" : null;

    public Task<Response<CreateScreenResDto>> CreateScreenAsync(CreateScreenReqDto request) => CreateAsync<CreateScreenResDto>(request, Validate);

    public Task<Response<GetScreenResDto>> GetScreenByIdAsync(long id) => GetByIdAsync<GetScreenResDto>(id);

    public Task<Response<ResponseListDto<GetScreenListResDto>>> GetScreensAsync(GetScreenListReqDto request) =>
        GetListAsync<GetScreenListResDto>(Set.Where(s => (request.ModuleId == null || s.ModuleId == request.ModuleId)
            && (request.Keyword == null || s.Name.Contains(request.Keyword) || s.Code.Contains(request.Keyword))), request);

    public Task<Response<bool>> UpdateScreenAsync(long id, UpdateScreenReqDto request) => UpdateAsync(id, request, Validate);

    /// <summary>
    /// Unlike modules, screens are deleted with no extra check.
    /// </summary>
    public Task<Response<bool>> DeleteScreenAsync(long id) => DeleteAsync(id);
}
