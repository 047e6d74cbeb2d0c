/*
 * Creates bookings by first checking the plot file, the customer, an active payment plan and a
 * price. It then attaches a voucher schedule, marks the file Booked for the customer and passes
 * the entity to CreateAsync. Reads sort vouchers by due date, and the detail form builds
 * six-column rows for ReportGenerator. Delete refuses a booking with any paid voucher and frees
 * its plot file.
 */
using Mapster;
using Microsoft.EntityFrameworkCore;
using PribeVik.Application.Common.Services;
using PribeVik.Application.Esm.Interfaces;
using PribeVik.Application.Esm.Services.Bookings.Dtos;
using PribeVik.Common.Models.Responses;
using PribeVik.Domain.Esm;
using PribeVik.Infrastructure.Persistence;
using PribeVik.Infrastructure.Reports;

namespace PribeVik.Application.Esm.Services.Bookings;

public class BookingService(ApplicationDbContext db) : CrudService<Booking>(db, "Booking"), IBookingService
{
    public async Task<Response<CreateBookingResDto>> CreateBookingAsync(CreateBookingReqDto request)
    {
        var file = await Db.PlotFiles.FirstOrDefaultAsync(f => f.Id == request.PlotFileId);
        if (file == null) return Response<CreateBookingResDto>.Failure("Plot file not found");
        if (file.Status is not (PlotFileStatus.Available or PlotFileStatus.Reserved))
            return Response<CreateBookingResDto>.Failure("Plot file is not available for booking");
        if (!await Db.Customers.AnyAsync(c => c.Id == request.CustomerId)) return Response<CreateBookingResDto>.Failure("Customer not found");
        var plan = await Db.PaymentPlanConfigs.FirstOrDefaultAsync(p => p.Id == request.PaymentPlanConfigId && p.IsActive);
        if (plan == null) return Response<CreateBookingResDto>.Failure("Active payment plan not found");
        // Null means no active base price rule matched the file up to today.
        var price = await PriceAsync(file);
        if (price == null) return Response<CreateBookingResDto>.Failure("No active base price rule for this plot file");

        var booking = request.Adapt<Booking>();
        booking.BookingNo = await NextNumberAsync("BK");
        booking.TotalPrice = price.Value;
        booking.NetPrice = price.Value - request.DiscountAmount;
        booking.Status = BookingStatus.Active;
        var n = plan.NumberOfInstallments;
        // With no installments the whole net price is the down payment. Otherwise the down payment
        // is the plan's percentage of the net price and the rest is split evenly, both rounded to
        // 2 places.
        var down = n == 0 ? booking.NetPrice : Math.Round(booking.NetPrice * plan.DownPaymentPercentage / 100, 2);
        var each = n == 0 ? 0 : Math.Round((booking.NetPrice - down) / n, 2);
        // Makes n + 1 vouchers: index 0 is the down payment, and the last installment takes the
        // rounding remainder so the amounts add up to the net price. For a net of 1000.00, 10
        // percent down and 7 installments, that gives 100.00 down, six of 128.57 and a last of
        // 128.58. Due dates step forward from BookingDate by the plan's interval in months.
        for (var i = 0; i <= n; i++)
            booking.Vouchers.Add(new Voucher
            {
                VoucherNo = $"{booking.BookingNo}-{i:D2}",
                VoucherType = i == 0 ? VoucherType.DownPayment : VoucherType.Installment,
                Amount = i == 0 ? down : i < n ? each : booking.NetPrice - down - each * (n - 1),
                DueDate = booking.BookingDate.AddMonths(i * plan.InstallmentIntervalMonths),
                Status = VoucherStatus.Pending
            });
        file.Status = PlotFileStatus.Booked;
        file.CustomerId = booking.CustomerId;
        return await CreateAsync<CreateBookingResDto>(booking);
    }

    public async Task<Response<GetBookingResDto>> GetBookingByIdAsync(long id)
    {
        var response = await GetByIdAsync<GetBookingResDto>(id);
        // Sorts in place. A not-found response has no Result and skips the sort.
        response.Result?.Vouchers.Sort((a, b) => a.DueDate.CompareTo(b.DueDate));
        return response;
    }

    private IQueryable<Booking> Filter(GetBookingListReqDto r) =>
        Set.Where(b => string.IsNullOrEmpty(r.Keyword) || b.BookingNo.Contains(r.Keyword));

    public Task<Response<ResponseListDto<GetBookingListResDto>>> GetBookingsAsync(GetBookingListReqDto request) => GetListAsync<GetBookingListResDto>(Filter(request), request);

    public Task<Response<byte[]>> DownloadBookingReportAsync(BookingReportRequestDto request) => ReportAsync<GetBookingListResDto>(Filter(request), request.Format);

    public async Task<Response<byte[]>> DownloadBookingDetailFormAsync(long id, string format)
    {
        var b = (await GetBookingByIdAsync(id)).Result;
        if (b == null) return Response<byte[]>.Failure(NotFound);
        // Ignores global query filters, so the file is found even when such a filter would hide
        // it. FirstAsync throws if there is no row.
        var f = await Db.PlotFiles.IgnoreQueryFilters().Where(p => p.Id == b.PlotFileId).Select(p => new { p.PlotNo, Block = p.Block.Name, Size = p.PlotSize.Name }).FirstAsync();
        var cnic = await Db.Customers.Where(c => c.Id == b.CustomerId).Select(c => c.CNIC).FirstOrDefaultAsync();
        // Pads each label-value pair to six cells so it lines up with the voucher table.
        static object[] Row(string label, object value) => [label, value, "", "", "", ""];
        var rows = new List<IReadOnlyList<object>>
        {
            Row("Booking No", b.BookingNo), Row("Booking Date", b.BookingDate), Row("Status", b.Status),
            Row("Customer", b.CustomerName), Row("CNIC", cnic), Row("Plot File", b.FileNo), Row("Plot No", f.PlotNo),
            Row("Block", f.Block), Row("Plot Size", f.Size), Row("Payment Plan", b.PaymentPlanConfigName), Row("Dealer", b.DealerName),
            Row("Total Price", b.TotalPrice), Row("Discount", b.DiscountAmount), Row("Net Price", b.NetPrice),
            new object[] { "Voucher No", "Type", "Amount", "Due Date", "Paid Amount", "Status" }
        };
        rows.AddRange(b.Vouchers.Select(v => new object[] { v.VoucherNo, v.VoucherType, v.Amount, v.DueDate, v.PaidAmount, v.Status }));
        return Response<byte[]>.Success(ReportGenerator.Generate($"Booking {b.BookingNo}", ["Booking Detail Form", "", "", "", "", ""], rows, format), "Booking form generated successfully");
    }

    public Task<Response<bool>> UpdateBookingAsync(long id, UpdateBookingReqDto request) => UpdateAsync(id, request);

    public Task<Response<bool>> DeleteBookingAsync(long id) => DeleteAsync(id, async booking =>
    {
        var vouchers = await Db.Vouchers.Where(v => v.BookingId == id).ToListAsync();
        // Returns a message that blocks the delete when any voucher has a paid amount above zero;
        // null lets it go ahead.
        if (vouchers.Any(v => v.PaidAmount > 0)) return "Booking has paid vouchers and cannot be deleted";
        Db.Vouchers.RemoveRange(vouchers);
        // Sets the plot file back to Available with no customer, undoing what CreateBookingAsync
        // set.
        var file = await Db.PlotFiles.FirstAsync(f => f.Id == booking.PlotFileId);
        file.Status = PlotFileStatus.Available;
        file.CustomerId = null;
        return null;
    });

    private async Task<decimal?> PriceAsync(PlotFile file)
    {
        // Midnight tomorrow, so the strict comparison below admits rules that take effect at any
        // time today.
        var today = DateTime.Today.AddDays(1);
        var rule = (await Db.BasePriceRules.Where(r => r.IsActive && r.PlotSizeId == file.PlotSizeId && r.PlotUseType == file.PlotUseType && r.EffectiveFrom < today).ToListAsync())
            .MaxBy(r => r.EffectiveFrom);
        if (rule == null) return null;
        // Adds up the percentages of active premium rules whose FeatureType is among the file's
        // features. For example, a base of 2,000,000 with premiums of 5 and 10 gives 2,000,000 ×
        // 1.15 = 2,300,000.00.
        var premium = (await Db.PremiumRules.Where(r => r.IsActive).ToListAsync()).Where(r => file.Features.Contains(r.FeatureType)).Sum(r => r.PremiumPercentage);
        return Math.Round(rule.BasePrice * (1 + premium / 100), 2);
    }
}
