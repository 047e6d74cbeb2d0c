/*
 * Module request and response shapes. Update reuses the create fields, the single-item and list
 * responses add the id and creation time, and the list request takes only the shared keyword and
 * paging fields.
 */
using PribeVik.Common.Models;

namespace PribeVik.Application.Ten.Services.Modules.Dtos;

public class CreateModuleReqDto
{
    public string Name { get; set; }
    public string Code { get; set; }
    public string Description { get; set; }
    public int DisplayOrder { get; set; }
    public bool IsActive { get; set; }
}

public class UpdateModuleReqDto : CreateModuleReqDto;

public class CreateModuleResDto
{
    public long Id { get; set; }
}

public class GetModuleListResDto : CreateModuleReqDto
{
    public long Id { get; set; }
    public DateTime CreatedAt { get; set; }
}

public class GetModuleResDto : GetModuleListResDto;

public class GetModuleListReqDto : PagedRequestDto;
