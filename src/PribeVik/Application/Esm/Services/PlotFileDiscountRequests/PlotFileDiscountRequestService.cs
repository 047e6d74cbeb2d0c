/*
 * Discount requests that lower a booking's price and take the amount off its open vouchers,
 * starting with the latest due date. Validate limits the amount to what is still owed. Apply
 * updates the booking totals, then each voucher's Amount, status and paid date.
 */
using Microsoft.EntityFrameworkCore;
using PribeVik.Application.Esm.Interfaces;
using PribeVik.Application.Esm.Services.PlotFileDiscountRequests.Dtos;
using PribeVik.Application.Esm.Services.PlotFileRequests;
using PribeVik.Application.Iam.Interfaces;
using PribeVik.Domain.Esm;
using PribeVik.Domain.Fms;
using PribeVik.Infrastructure.Persistence;

namespace PribeVik.Application.Esm.Services.PlotFileDiscountRequests;

public class PlotFileDiscountRequestService(ApplicationDbContext db, ICurrentUserService user)
    : PlotFileRequestService<PlotFileDiscountRequest, CreatePlotFileDiscountRequestReqDto, CreatePlotFileDiscountRequestResDto, GetPlotFileDiscountRequestResDto, GetPlotFileDiscountRequestListResDto>(db, user, "Discount request"),
      IPlotFileDiscountRequestService
{
    static PlotFileDiscountRequestService() => MapName("BookingNo", r => r.Booking.BookingNo);

    protected override async Task<string> Validate(PlotFileDiscountRequest request)
    {
        var booking = await FindBookingAsync(request.BookingId);
        if (booking == null) return "Booking not found";
        // Example: open balances of 400 and 200 allow any discount above 0 up to 600, so 0 and
        // 600.01 are both refused.
        return request.DiscountAmount <= 0 || request.DiscountAmount > Unpaid(booking).Sum(v => v.Amount - v.PaidAmount)
            ? "Discount amount must be above zero and not above the unpaid amount" : null;
    }

    protected override async Task<string> Apply(PlotFileDiscountRequest request)
    {
        var booking = await FindBookingAsync(request.BookingId);
        booking.DiscountAmount += request.DiscountAmount;
        booking.NetPrice -= request.DiscountAmount;
        var left = request.DiscountAmount;
        // Vouchers are cut starting from the latest due date. For example, a discount of 500 on a
        // later voucher (Amount 500, Paid 100) and an earlier one (Amount 200, Paid 0) leaves the
        // later one at 100, now Paid, and the earlier one at 100, with nothing left over.
        foreach (var voucher in Unpaid(booking).OrderByDescending(v => v.DueDate).ToList())
        {
            var cut = Math.Min(left, voucher.Amount - voucher.PaidAmount);
            voucher.Amount -= cut;
            left -= cut;
            // A voucher cut down to what was already paid becomes Paid if anything was paid, or
            // Cancelled if nothing was.
            if (voucher.Amount == voucher.PaidAmount) voucher.Status = voucher.PaidAmount > 0 ? VoucherStatus.Paid : VoucherStatus.Cancelled;
            // PaidDate becomes the latest PaymentDate among the voucher's completed and cleared
            // payments. The nullable cast makes MaxAsync return null instead of throwing when
            // there are no such payments.
            if (voucher.Status == VoucherStatus.Paid) voucher.PaidDate = await Db.Payments.Where(p => p.VoucherId == voucher.Id
                && p.Status == PaymentStatus.Completed && p.ClearingStatus == PaymentClearingStatus.Cleared).MaxAsync(p => (DateTime?)p.PaymentDate);
            if (left == 0) break;
        }
        return null;
    }
}
