/*
 * Request and response shapes for lands. TotalArea is a plain number whose unit is given by the
 * free-text AreaUnit field. Update reuses the create fields, and the detail shape adds nothing to
 * the list row.
 */
using PribeVik.Common.Models;

namespace PribeVik.Application.Esm.Services.Dtos;

public class CreateLandReqDto
{
    public string Name { get; set; }
    public string Location { get; set; }
    public decimal TotalArea { get; set; }
    public string AreaUnit { get; set; }
    public string Description { get; set; }
}

public class UpdateLandReqDto : CreateLandReqDto;

public class CreateLandResDto { public long Id { get; set; } }

public class GetLandListResponseDto
{
    public long Id { get; set; }
    public string Name { get; set; }
    public string Location { get; set; }
    public decimal TotalArea { get; set; }
    public string AreaUnit { get; set; }
    public string Description { get; set; }
    public DateTime CreatedAt { get; set; }
}

public class GetLandResponseDto : GetLandListResponseDto;

public class GetLandListRequestDto : PagedRequestDto;
