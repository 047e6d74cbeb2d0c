/*
 * Request and response shapes for discount requests against a booking. The list row adds BookingNo
 * for display, filled by the mapping registered in PlotFileDiscountRequestService.
 */
using PribeVik.Application.Esm.Services.PlotFileRequests;

namespace PribeVik.Application.Esm.Services.PlotFileDiscountRequests.Dtos;

public class CreatePlotFileDiscountRequestReqDto
{
    public long BookingId { get; set; }
    /// <summary>
    /// The service's Validate requires this amount to be above zero and no more than the booking's
    /// remaining unpaid total.
    /// </summary>
    public decimal DiscountAmount { get; set; }
    public string Reason { get; set; }
}

public class CreatePlotFileDiscountRequestResDto { public long Id { get; set; } }

public class GetPlotFileDiscountRequestListResDto : PlotFileRequestResDto
{
    public long BookingId { get; set; }
    public string BookingNo { get; set; }
    public decimal DiscountAmount { get; set; }
}

public class GetPlotFileDiscountRequestResDto : GetPlotFileDiscountRequestListResDto;
public class GetPlotFileDiscountRequestListReqDto : PlotFileRequestListReqDto;
public class ApprovePlotFileDiscountRequestDto : PlotFileRequestApproveDto;
public class RejectPlotFileDiscountRequestDto : PlotFileRequestRejectDto;
