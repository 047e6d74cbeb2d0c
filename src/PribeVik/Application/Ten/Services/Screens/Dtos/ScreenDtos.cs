/*
 * Screen request and response shapes; each screen belongs to a module, and responses add the id,
 * module name and creation time.
 */
using PribeVik.Common.Models;

namespace PribeVik.Application.Ten.Services.Screens.Dtos;

public class CreateScreenReqDto
{
    public long ModuleId { get; set; }
    public string Name { get; set; }
    public string Code { get; set; }
    public string Route { get; set; }
    public int DisplayOrder { get; set; }
    public bool IsActive { get; set; }
}

public class UpdateScreenReqDto : CreateScreenReqDto;

public class CreateScreenResDto
{
    public long Id { get; set; }
}

public class GetScreenListResDto : CreateScreenReqDto
{
    public long Id { get; set; }
    public string ModuleName { get; set; }
    public DateTime CreatedAt { get; set; }
}

public class GetScreenResDto : GetScreenListResDto;

public class GetScreenListReqDto : PagedRequestDto
{
    /// <summary>
    /// Null lists screens of every module; a value restricts the list to that module.
    /// </summary>
    public long? ModuleId { get; set; }
}
