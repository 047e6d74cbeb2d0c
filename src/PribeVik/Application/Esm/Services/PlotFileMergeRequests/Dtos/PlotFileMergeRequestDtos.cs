/*
 * Request and response shapes for merge requests, which ask to combine two or more of one
 * customer's booked plot files.
 */
using PribeVik.Application.Esm.Services.PlotFileRequests;

namespace PribeVik.Application.Esm.Services.PlotFileMergeRequests.Dtos;

public class CreatePlotFileMergeRequestReqDto
{
    public long CustomerId { get; set; }
    /// <summary>
    /// The service ignores duplicate ids, and the first distinct id is the file that survives the
    /// merge.
    /// </summary>
    public List<long> PlotFileIds { get; set; } = new();
    public string Reason { get; set; }
}

public class CreatePlotFileMergeRequestResDto { public long Id { get; set; } }

public class GetPlotFileMergeRequestListResDto : PlotFileRequestResDto
{
    public long CustomerId { get; set; }
    public string CustomerName { get; set; }
    public List<long> PlotFileIds { get; set; }
}

public class GetPlotFileMergeRequestResDto : GetPlotFileMergeRequestListResDto;
public class GetPlotFileMergeRequestListReqDto : PlotFileRequestListReqDto;
public class ApprovePlotFileMergeRequestDto : PlotFileRequestApproveDto;
public class RejectPlotFileMergeRequestDto : PlotFileRequestRejectDto;
