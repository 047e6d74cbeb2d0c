/*
 * Bank account CRUD on the shared CrudService, and every public method here delegates to it.
 * Create and update pass Validate, which rejects an account number already held by another row.
 * The list adds a keyword filter over bank name, title and account number before the base pages
 * it. Get and delete use the base behaviour unchanged.
 */
using Microsoft.EntityFrameworkCore;
using PribeVik.Application.Common.Services;
using PribeVik.Application.Fms.Interfaces;
using PribeVik.Application.Fms.Services.BankAccounts.Dtos;
using PribeVik.Common.Models.Responses;
using PribeVik.Domain.Fms;
using PribeVik.Infrastructure.Persistence;

namespace PribeVik.Application.Fms.Services.BankAccounts;

public class BankAccountService(ApplicationDbContext db) : CrudService<BankAccount>(db, "Bank account"), IBankAccountService
{
    /// <summary>
    /// Returns null when valid. The Id comparison stops an update that keeps its own account number
    /// from matching itself.
    /// </summary>
    private async Task<string> Validate(BankAccount b) =>
        await Set.AnyAsync(x => x.AccountNumber == b.AccountNumber && x.Id != b.Id) ? "Account number already exists" : null;

    public Task<Response<CreateBankAccountResDto>> CreateAsync(CreateBankAccountReqDto request) => base.CreateAsync<CreateBankAccountResDto>(request, Validate);
    public Task<Response<GetBankAccountResDto>> GetByIdAsync(long id) => base.GetByIdAsync<GetBankAccountResDto>(id);
    /// <summary>
    /// A null or empty keyword leaves the set unfiltered. Otherwise a row matches when any of the
    /// three text fields contains the keyword.
    /// </summary>
    public Task<Response<ResponseListDto<GetBankAccountListResDto>>> GetListAsync(GetBankAccountListReqDto request) =>
        base.GetListAsync<GetBankAccountListResDto>(string.IsNullOrEmpty(request.Keyword) ? Set : Set.Where(x =>
            x.BankName.Contains(request.Keyword) || x.AccountTitle.Contains(request.Keyword) || x.AccountNumber.Contains(request.Keyword)), request);
    public Task<Response<bool>> UpdateAsync(long id, UpdateBankAccountReqDto request) => base.UpdateAsync(id, request, Validate);
    public Task<Response<bool>> DeleteAsync(long id) => base.DeleteAsync(id);
}
