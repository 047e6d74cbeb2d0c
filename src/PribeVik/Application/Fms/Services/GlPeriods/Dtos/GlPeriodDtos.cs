/*
 * Shapes for GL periods, each a named date range with a status. Journals are placed only into an
 * Open period whose range holds their date. Update mirrors create, and responses add Id and
 * CreatedAt.
 */
using PribeVik.Common.Models;
using PribeVik.Domain.Fms;

namespace PribeVik.Application.Fms.Services.GlPeriods.Dtos;

public class CreateGlPeriodReqDto
{
    public string Name { get; set; }
    public DateTime StartDate { get; set; }
    public DateTime EndDate { get; set; }
    public GlPeriodStatus Status { get; set; }
}

public class UpdateGlPeriodReqDto : CreateGlPeriodReqDto;

public class CreateGlPeriodResDto
{
    public long Id { get; set; }
}

public class GetGlPeriodListResDto : CreateGlPeriodReqDto
{
    public long Id { get; set; }
    public DateTime CreatedAt { get; set; }
}

public class GetGlPeriodResDto : GetGlPeriodListResDto;

public class GetGlPeriodListReqDto : PagedRequestDto;
