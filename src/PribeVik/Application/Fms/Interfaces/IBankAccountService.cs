/*
 * Contract for bank account CRUD. Create returns its own result DTO, the list is paged through
 * GetBankAccountListReqDto, and update and delete return a bool response.
 */
using PribeVik.Application.Fms.Services.BankAccounts.Dtos;
using PribeVik.Common.Models.Responses;

namespace PribeVik.Application.Fms.Interfaces;

public interface IBankAccountService
{
    Task<Response<CreateBankAccountResDto>> CreateAsync(CreateBankAccountReqDto request);
    Task<Response<GetBankAccountResDto>> GetByIdAsync(long id);
    Task<Response<ResponseListDto<GetBankAccountListResDto>>> GetListAsync(GetBankAccountListReqDto request);
    Task<Response<bool>> UpdateAsync(long id, UpdateBankAccountReqDto request);
    Task<Response<bool>> DeleteAsync(long id);
}
