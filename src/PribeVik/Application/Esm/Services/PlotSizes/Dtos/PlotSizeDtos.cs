/*
 * Shapes for plot sizes: name, area with its unit, and an active flag. They also cover paged
 * keyword lists and report requests.
 */
using PribeVik.Common.Models;

namespace PribeVik.Application.Esm.Services.PlotSizes.Dtos;

public class CreatePlotSizeReqDto
{
    public string Name { get; set; }
    public decimal Area { get; set; }
    public string AreaUnit { get; set; }
    public bool IsActive { get; set; }
}

public class UpdatePlotSizeReqDto : CreatePlotSizeReqDto;

public class CreatePlotSizeResDto { public long Id { get; set; } }

public class GetPlotSizeListResDto
{
    public long Id { get; set; }
    public string Name { get; set; }
    public decimal Area { get; set; }
    public string AreaUnit { get; set; }
    public bool IsActive { get; set; }
    public DateTime CreatedAt { get; set; }
}

public class GetPlotSizeResDto : GetPlotSizeListResDto;

public class GetPlotSizeListReqDto : PagedRequestDto;

/// <summary>
/// Format picks the report output, and the filters are the same as the list's.
/// </summary>
public class PlotSizeReportRequestDto : GetPlotSizeListReqDto { public string Format { get; set; } }
