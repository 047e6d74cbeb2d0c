/*
 * Request and response shapes for bank accounts. Update reuses the create fields. The list and
 * detail responses add Id and CreatedAt to the same fields. The list request carries only the
 * paging and keyword inherited from PagedRequestDto.
 */
using PribeVik.Common.Models;
using PribeVik.Domain.Fms;

namespace PribeVik.Application.Fms.Services.BankAccounts.Dtos;

public class CreateBankAccountReqDto
{
    public string BankName { get; set; }
    public string AccountTitle { get; set; }
    public string AccountNumber { get; set; }
    public string Iban { get; set; }
    public string BranchName { get; set; }
    public BankAccountType AccountType { get; set; }
    public decimal OpeningBalance { get; set; }
    public bool IsActive { get; set; }
}

public class UpdateBankAccountReqDto : CreateBankAccountReqDto;

public class CreateBankAccountResDto
{
    public long Id { get; set; }
}

public class GetBankAccountListResDto : CreateBankAccountReqDto
{
    public long Id { get; set; }
    public DateTime CreatedAt { get; set; }
}

public class GetBankAccountResDto : GetBankAccountListResDto;

public class GetBankAccountListReqDto : PagedRequestDto;
