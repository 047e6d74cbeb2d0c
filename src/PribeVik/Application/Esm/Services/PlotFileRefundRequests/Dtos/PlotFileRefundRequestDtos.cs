/*
 * Request and response shapes for refund requests. They build on the shared plot-file request
 * DTOs, so the generic request service can create, read, list, approve and reject refunds like any
 * other request kind.
 */
using PribeVik.Application.Esm.Services.PlotFileRequests;

namespace PribeVik.Application.Esm.Services.PlotFileRefundRequests.Dtos;

public class CreatePlotFileRefundRequestReqDto
{
    public long BookingId { get; set; }
    public decimal RefundAmount { get; set; }
    public string Reason { get; set; }
}

public class CreatePlotFileRefundRequestResDto { public long Id { get; set; } }

/// <summary>
/// List and detail rows add the booking and the refund amount to the shared request fields.
/// BookingNo has no same-named source on the request, so the mapping that the refund service
/// registers fills it from the booking.
/// </summary>
public class GetPlotFileRefundRequestListResDto : PlotFileRequestResDto
{
    public long BookingId { get; set; }
    public string BookingNo { get; set; }
    public decimal RefundAmount { get; set; }
}

public class GetPlotFileRefundRequestResDto : GetPlotFileRefundRequestListResDto;
public class GetPlotFileRefundRequestListReqDto : PlotFileRequestListReqDto;
public class ApprovePlotFileRefundRequestDto : PlotFileRequestApproveDto;
public class RejectPlotFileRefundRequestDto : PlotFileRequestRejectDto;
