/*
 * Builds the dashboard figures straight from the database context: record counts, enum breakdowns
 * for pie charts, and unpaid installment totals for the current month and the next five. Every
 * query is awaited one after another because a single DbContext cannot run two operations at once.
 * Each method wraps its DTO in a successful Response with a fixed message and has no failure path
 * of its own.
 */
using Microsoft.EntityFrameworkCore;
using PribeVik.Application.Esm.Interfaces;
using PribeVik.Application.Esm.Services.Dashboard.Dto;
using PribeVik.Common.Models.Responses;
using PribeVik.Domain.Esm;
using PribeVik.Infrastructure.Persistence;

namespace PribeVik.Application.Esm.Services.Dashboard;

public class EsmDashboardService(ApplicationDbContext db) : IEsmDashboardService
{
    /// <summary>
    /// PendingRequests adds up the pending rows of all five plot file request tables, which takes
    /// five separate count queries; every other field is one query.
    /// </summary>
    public async Task<Response<EsmDashboardCountsDto>> GetDashboardCountsAsync() =>
        Response<EsmDashboardCountsDto>.Success(new EsmDashboardCountsDto
        {
            TotalPlotFiles = await db.PlotFiles.CountAsync(),
            AvailablePlotFiles = await db.PlotFiles.CountAsync(p => p.Status == PlotFileStatus.Available),
            ReservedPlotFiles = await db.PlotFiles.CountAsync(p => p.Status == PlotFileStatus.Reserved),
            BookedPlotFiles = await db.PlotFiles.CountAsync(p => p.Status == PlotFileStatus.Booked),
            TotalBookings = await db.Bookings.CountAsync(),
            ActiveBookings = await db.Bookings.CountAsync(b => b.Status == BookingStatus.Active),
            TotalCustomers = await db.Customers.CountAsync(),
            TotalDealers = await db.Dealers.CountAsync(),
            PendingRequests = await db.PlotFileBookingRequests.CountAsync(r => r.Status == RequestStatus.Pending)
                + await db.PlotFileDiscountRequests.CountAsync(r => r.Status == RequestStatus.Pending)
                + await db.PlotFileMergeRequests.CountAsync(r => r.Status == RequestStatus.Pending)
                + await db.PlotFileRefundRequests.CountAsync(r => r.Status == RequestStatus.Pending)
                + await db.PlotFileTransferRequests.CountAsync(r => r.Status == RequestStatus.Pending)
        }, "Dashboard counts retrieved successfully");

    public async Task<Response<EsmDashboardPieChartsDto>> GetDashboardPieChartsAsync() =>
        Response<EsmDashboardPieChartsDto>.Success(new EsmDashboardPieChartsDto
        {
            PlotFilesByStatus = await Pie(db.PlotFiles.Select(p => p.Status)),
            PlotFilesByUseType = await Pie(db.PlotFiles.Select(p => p.PlotUseType)),
            BookingsByStatus = await Pie(db.Bookings.Select(b => b.Status))
        }, "Dashboard pie charts retrieved successfully");

    public async Task<Response<UpcomingInstallmentsChartDto>> GetUpcomingInstallmentsChartAsync()
    {
        // The window starts on the first day of the current month in server local time and ends
        // before the same day six months later. If today falls in month M, months M through M+5
        // are covered.
        var from = new DateTime(DateTime.Today.Year, DateTime.Today.Month, 1);
        var vouchers = await db.Vouchers
            .Where(v => (v.Status == VoucherStatus.Pending || v.Status == VoucherStatus.PartiallyPaid) && v.DueDate >= from && v.DueDate < from.AddMonths(6))
            .ToListAsync();
        // The buckets are built in memory from the loaded vouchers, so a month with no vouchers
        // still appears, with amount 0 and count 0. For example, in one month a Pending voucher of
        // 1000 with 0 paid and a PartiallyPaid one of 500 with 200 paid give UnpaidAmount 1300 and
        // Count 2.
        var months = Enumerable.Range(0, 6).Select(i => from.AddMonths(i)).Select(m => new UpcomingInstallmentsMonthDto
        {
            Month = m.ToString("yyyy-MM"),
            UnpaidAmount = vouchers.Where(v => v.DueDate.Year == m.Year && v.DueDate.Month == m.Month).Sum(v => v.Amount - v.PaidAmount),
            Count = vouchers.Count(v => v.DueDate.Year == m.Year && v.DueDate.Month == m.Month)
        }).ToList();
        return Response<UpcomingInstallmentsChartDto>.Success(new UpcomingInstallmentsChartDto { Months = months }, "Upcoming installments retrieved successfully");
    }

    private static async Task<List<EsmDashboardPieItemDto>> Pie<TEnum>(IQueryable<TEnum> values) where TEnum : struct, Enum
    {
        // The counts are grouped in the database. Every enum member is then listed in the order
        // Enum.GetValues gives, with GetValueOrDefault supplying 0 when a member has no group;
        // Label is the member name.
        var counts = await values.GroupBy(v => v).Select(g => new { g.Key, Count = g.Count() }).ToDictionaryAsync(g => g.Key, g => g.Count);
        return Enum.GetValues<TEnum>().Select(e => new EsmDashboardPieItemDto { Label = e.ToString(), Value = counts.GetValueOrDefault(e) }).ToList();
    }
}
