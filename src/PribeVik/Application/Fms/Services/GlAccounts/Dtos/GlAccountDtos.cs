/*
 * Shapes for GL accounts, which form a tree through the optional ParentAccountId. Update mirrors
 * create. List and detail responses add Id, CreatedAt and the parent's name for display.
 */
using PribeVik.Common.Models;
using PribeVik.Domain.Fms;

namespace PribeVik.Application.Fms.Services.GlAccounts.Dtos;

public class CreateGlAccountReqDto
{
    public string Code { get; set; }
    public string Name { get; set; }
    public GlAccountType AccountType { get; set; }
    /// <summary>
    /// Null means the account has no parent.
    /// </summary>
    public long? ParentAccountId { get; set; }
    public bool IsActive { get; set; }
}

public class UpdateGlAccountReqDto : CreateGlAccountReqDto;

public class CreateGlAccountResDto
{
    public long Id { get; set; }
}

public class GetGlAccountListResDto : CreateGlAccountReqDto
{
    public long Id { get; set; }
    public string ParentAccountName { get; set; }
    public DateTime CreatedAt { get; set; }
}

public class GetGlAccountResDto : GetGlAccountListResDto;

public class GetGlAccountListReqDto : PagedRequestDto;
