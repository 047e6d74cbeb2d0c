/*
 * Shapes for plot files. They cover create and update input, and list and detail output that
 * repeats the input fields and adds status, owner and display names. They also cover list and
 * report filters, a short row for picking files to merge, and a list of ids for batch calls.
 */
using PribeVik.Common.Models;
using PribeVik.Domain.Esm;

namespace PribeVik.Application.Esm.Services.PlotFiles.Dtos;

public class CreatePlotFileReqDto
{
    public string FileNo { get; set; }
    public long BlockId { get; set; }
    public long? BlockStreetId { get; set; }
    public string PlotNo { get; set; }
    public long PlotSizeId { get; set; }
    public PlotUseType PlotUseType { get; set; }
    public List<FeatureType> Features { get; set; } = new();
    public long? DealerId { get; set; }
}

public class UpdatePlotFileReqDto : CreatePlotFileReqDto;

public class CreatePlotFileResDto
{
    public long Id { get; set; }
}

/// <summary>
/// The output extends the input shape, so every field a client sends is returned. It adds the
/// status, the customer and the display names of linked records.
/// </summary>
public class GetPlotFileListResDto : CreatePlotFileReqDto
{
    public long Id { get; set; }
    public string BlockName { get; set; }
    public string BlockStreetName { get; set; }
    public string PlotSizeName { get; set; }
    public PlotFileStatus Status { get; set; }
    public long? CustomerId { get; set; }
    public string CustomerName { get; set; }
    public string DealerName { get; set; }
    public DateTime CreatedAt { get; set; }
}

public class GetPlotFileResDto : GetPlotFileListResDto;

public class GetPlotFileListReqDto : PagedRequestDto
{
    public PlotFileStatus? Status { get; set; }
    public long? BlockId { get; set; }
    public long? PlotSizeId { get; set; }
    public PlotUseType? PlotUseType { get; set; }
}

/// <summary>
/// Report requests use the same filters as the list, and Format chooses the output.
/// </summary>
public class PlotFileReportRequestDto : GetPlotFileListReqDto
{
    public string Format { get; set; }
}

public class PlotFileForMergeResDto
{
    public long Id { get; set; }
    public string FileNo { get; set; }
    public string PlotNo { get; set; }
    public string BlockName { get; set; }
    public string PlotSizeName { get; set; }
}

public class PlotFileIdsRequestDto
{
    /// <summary>
    /// The id list starts empty. The batch reserve and release calls refuse an empty list.
    /// </summary>
    public List<long> PlotFileIds { get; set; } = new();
}
