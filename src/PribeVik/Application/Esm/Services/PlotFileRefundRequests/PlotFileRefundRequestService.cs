/*
 * Adds refund requests to the generic plot-file request flow. A refund is accepted only for an
 * active booking and only up to what its vouchers have been paid. Approving it ends the booking,
 * cancels what is still owed and returns the plot file to stock. Validate runs at creation and
 * runs again just before Apply on approval. Apply only edits the loaded booking, and ReviewAsync
 * saves those edits together with the review stamp.
 */
using PribeVik.Application.Esm.Interfaces;
using PribeVik.Application.Esm.Services.PlotFileRefundRequests.Dtos;
using PribeVik.Application.Esm.Services.PlotFileRequests;
using PribeVik.Application.Iam.Interfaces;
using PribeVik.Domain.Esm;
using PribeVik.Infrastructure.Persistence;

namespace PribeVik.Application.Esm.Services.PlotFileRefundRequests;

public class PlotFileRefundRequestService(ApplicationDbContext db, ICurrentUserService user)
    : PlotFileRequestService<PlotFileRefundRequest, CreatePlotFileRefundRequestReqDto, CreatePlotFileRefundRequestResDto, GetPlotFileRefundRequestResDto, GetPlotFileRefundRequestListResDto>(db, user, "Refund request"),
      IPlotFileRefundRequestService
{
    static PlotFileRefundRequestService() => MapName("BookingNo", r => r.Booking.BookingNo);

    protected override async Task<string> Validate(PlotFileRefundRequest request)
    {
        var booking = await FindBookingAsync(request.BookingId);
        if (booking == null) return "Booking not found";
        if (booking.Status != BookingStatus.Active) return "Booking is not active";
        // The paid total is summed over every voucher of the booking. With paid amounts 300 and
        // 200, a refund of 500 passes, while 0 or 500.01 is refused.
        return request.RefundAmount <= 0 || request.RefundAmount > booking.Vouchers.Sum(v => v.PaidAmount)
            ? "Refund amount must be above zero and not above the paid amount" : null;
    }

    protected override async Task<string> Apply(PlotFileRefundRequest request)
    {
        var booking = await FindBookingAsync(request.BookingId);
        booking.Status = BookingStatus.Refunded;
        // Only Pending and PartiallyPaid vouchers are cancelled. Vouchers in any other status keep
        // it.
        foreach (var voucher in Unpaid(booking)) voucher.Status = VoucherStatus.Cancelled;
        booking.PlotFile.Status = PlotFileStatus.Available;
        // Clearing the owner together with the Available status leaves the file free to be booked
        // by someone else.
        booking.PlotFile.CustomerId = null;
        return null;
    }
}
