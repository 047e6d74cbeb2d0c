/*
 * Request and response shapes for bookings. Creation names the plot file, customer, payment plan,
 * optional dealer, date and discount. An update can change only the dealer and the notes. List
 * rows carry both the ids and the display names, plus prices and status, and the detail shape adds
 * the booking's vouchers. The file number and customer name on list rows come from the Booking
 * rule in EsmMappings.
 */
using PribeVik.Application.Esm.Services.Vouchers.Dtos;
using PribeVik.Common.Models;
using PribeVik.Domain.Esm;

namespace PribeVik.Application.Esm.Services.Bookings.Dtos;

/// <summary>
/// This is also the create shape for booking requests: PlotFileBookingRequestService adapts a
/// stored request into this type before it calls CreateBookingAsync.
/// </summary>
public class CreateBookingReqDto
{
    public long PlotFileId { get; set; }
    public long CustomerId { get; set; }
    public long PaymentPlanConfigId { get; set; }
    public long? DealerId { get; set; }
    public DateTime BookingDate { get; set; }
    public decimal DiscountAmount { get; set; }
    public string Notes { get; set; }
}

public class UpdateBookingReqDto
{
    public long? DealerId { get; set; }
    public string Notes { get; set; }
}

public class CreateBookingResDto
{
    public long Id { get; set; }
    public string BookingNo { get; set; }
}

public class GetBookingListResDto
{
    public long Id { get; set; }
    public string BookingNo { get; set; }
    public long PlotFileId { get; set; }
    public string FileNo { get; set; }
    public long CustomerId { get; set; }
    public string CustomerName { get; set; }
    public long PaymentPlanConfigId { get; set; }
    public string PaymentPlanConfigName { get; set; }
    public long? DealerId { get; set; }
    public string DealerName { get; set; }
    public DateTime BookingDate { get; set; }
    public decimal TotalPrice { get; set; }
    public decimal DiscountAmount { get; set; }
    public decimal NetPrice { get; set; }
    public BookingStatus Status { get; set; }
    public string Notes { get; set; }
    public DateTime CreatedAt { get; set; }
}

public class GetBookingResDto : GetBookingListResDto
{
    public List<GetVoucherListResDto> Vouchers { get; set; } = new();
}

public class GetBookingListReqDto : PagedRequestDto;

public class BookingReportRequestDto : GetBookingListReqDto
{
    public string Format { get; set; }
}
