/*
 * Module catalogue CRUD built on the shared CrudService, adding a code uniqueness check for create
 * and update, a keyword filter for listing and a guard that blocks deleting modules still used by
 * screens.
 */
using Microsoft.EntityFrameworkCore;
using PribeVik.Application.Common.Services;
using PribeVik.Application.Ten.Interfaces;
using PribeVik.Application.Ten.Services.Modules.Dtos;
using PribeVik.Common.Models.Responses;
using PribeVik.Domain.Ten;
using PribeVik.Infrastructure.Persistence;

namespace PribeVik.Application.Ten.Services.Modules;

public class ModuleService(ApplicationDbContext db) : CrudService<Module>(db, "Module"), IModuleService
{
    /// <summary>
    /// Returns an error message, or null when valid; excluding the module's own Id lets an update
    /// keep its current Code.
    /// </summary>
    private async Task<string> Validate(Module module) =>
        await Set.AnyAsync(m => m.Id != module.Id && m.Code == module.Code) ? "Code already exists" : null;

    public Task<Response<CreateModuleResDto>> CreateModuleAsync(CreateModuleReqDto request) => CreateAsync<CreateModuleResDto>(request, Validate);

    public Task<Response<GetModuleResDto>> GetModuleByIdAsync(long id) => GetByIdAsync<GetModuleResDto>(id);

    public Task<Response<ResponseListDto<GetModuleListResDto>>> GetModulesAsync(GetModuleListReqDto request) =>
        GetListAsync<GetModuleListResDto>(Set.Where(m => request.Keyword == null || m.Name.Contains(request.Keyword) || m.Code.Contains(request.Keyword)), request);

    public Task<Response<bool>> UpdateModuleAsync(long id, UpdateModuleReqDto request) => UpdateAsync(id, request, Validate);

    public Task<Response<bool>> DeleteModuleAsync(long id) =>
        DeleteAsync(id, async m => await Db.Screens.AnyAsync(s => s.ModuleId == m.Id) ? "Module has screens and cannot be deleted" : null);
}
