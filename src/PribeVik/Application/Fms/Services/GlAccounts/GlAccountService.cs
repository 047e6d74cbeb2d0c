/*
 * GL account CRUD on the shared CrudService. Codes must be unique across accounts on create and
 * update, and the list searches code and name. Delete is refused while the account still has child
 * accounts or journal lines.
 */
using Microsoft.EntityFrameworkCore;
using PribeVik.Application.Common.Services;
using PribeVik.Application.Fms.Interfaces;
using PribeVik.Application.Fms.Services.GlAccounts.Dtos;
using PribeVik.Common.Models.Responses;
using PribeVik.Domain.Fms;
using PribeVik.Infrastructure.Persistence;

namespace PribeVik.Application.Fms.Services.GlAccounts;

public class GlAccountService(ApplicationDbContext db) : CrudService<GlAccount>(db, "GL account"), IGlAccountService
{
    /// <summary>
    /// Returns null when valid. Excluding the account's own Id lets an update keep its code.
    /// </summary>
    private async Task<string> Validate(GlAccount a) =>
        await Set.AnyAsync(x => x.Code == a.Code && x.Id != a.Id) ? "Code already exists" : null;

    /// <summary>
    /// Children are checked first, so an account with both reports the child-account message. The
    /// journal-line query runs only when no child exists.
    /// </summary>
    private async Task<string> CanDelete(GlAccount a) =>
        await Set.AnyAsync(x => x.ParentAccountId == a.Id) ? "GL account has child accounts"
        : await Db.GlJournalLines.AnyAsync(l => l.GlAccountId == a.Id) ? "GL account has journal lines" : null;

    public Task<Response<CreateGlAccountResDto>> CreateAsync(CreateGlAccountReqDto request) => base.CreateAsync<CreateGlAccountResDto>(request, Validate);
    public Task<Response<GetGlAccountResDto>> GetByIdAsync(long id) => base.GetByIdAsync<GetGlAccountResDto>(id);
    public Task<Response<ResponseListDto<GetGlAccountListResDto>>> GetListAsync(GetGlAccountListReqDto request) =>
        base.GetListAsync<GetGlAccountListResDto>(string.IsNullOrEmpty(request.Keyword) ? Set : Set.Where(x =>
            x.Code.Contains(request.Keyword) || x.Name.Contains(request.Keyword)), request);
    public Task<Response<bool>> UpdateAsync(long id, UpdateGlAccountReqDto request) => base.UpdateAsync(id, request, Validate);
    public Task<Response<bool>> DeleteAsync(long id) => base.DeleteAsync(id, CanDelete);
}
