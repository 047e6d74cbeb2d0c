/*
 * Response and command shapes for booking requests. The create input is CreateBookingReqDto
 * itself, so no separate create request type is defined here, and the shared request fields come
 * from the PlotFileRequests base types.
 */
using PribeVik.Application.Esm.Services.PlotFileRequests;

namespace PribeVik.Application.Esm.Services.PlotFileBookingRequests.Dtos;

public class CreatePlotFileBookingRequestResDto { public long Id { get; set; } }

public class GetPlotFileBookingRequestListResDto : PlotFileRequestResDto
{
    public long PlotFileId { get; set; }
    public string FileNo { get; set; }
    public long CustomerId { get; set; }
    public string CustomerName { get; set; }
    public long PaymentPlanConfigId { get; set; }
    public long? DealerId { get; set; }
    public DateTime BookingDate { get; set; }
    public decimal DiscountAmount { get; set; }
    public string Notes { get; set; }
    /// <summary>
    /// BookingId stays null until Apply in PlotFileBookingRequestService creates the booking and
    /// stores its id.
    /// </summary>
    public long? BookingId { get; set; }
}

public class GetPlotFileBookingRequestResDto : GetPlotFileBookingRequestListResDto;
public class GetPlotFileBookingRequestListReqDto : PlotFileRequestListReqDto;
public class ApprovePlotFileBookingRequestDto : PlotFileRequestApproveDto;
public class RejectPlotFileBookingRequestDto : PlotFileRequestRejectDto;
