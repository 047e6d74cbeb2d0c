/*
 * Read-only shapes returned by EsmDashboardService: headline counts, per-enum pie slices and a
 * six-month series of unpaid installments.
 */
namespace PribeVik.Application.Esm.Services.Dashboard.Dto;

public class EsmDashboardCountsDto
{
    public int TotalPlotFiles { get; set; }
    public int AvailablePlotFiles { get; set; }
    public int ReservedPlotFiles { get; set; }
    public int BookedPlotFiles { get; set; }
    public int TotalBookings { get; set; }
    public int ActiveBookings { get; set; }
    public int TotalCustomers { get; set; }
    public int TotalDealers { get; set; }
    public int PendingRequests { get; set; }
}

public class EsmDashboardPieItemDto
{
    public string Label { get; set; }
    public int Value { get; set; }
}

/// <summary>
/// Each list holds one item for every member of its enum, with zero for members that have no rows,
/// so the slice labels stay the same from call to call.
/// </summary>
public class EsmDashboardPieChartsDto
{
    public List<EsmDashboardPieItemDto> PlotFilesByStatus { get; set; }
    public List<EsmDashboardPieItemDto> PlotFilesByUseType { get; set; }
    public List<EsmDashboardPieItemDto> BookingsByStatus { get; set; }
}

public class UpcomingInstallmentsMonthDto
{
    /// <summary>
    /// Month is formatted "yyyy-MM", and UnpaidAmount is the sum of Amount minus PaidAmount over
    /// that month's vouchers.
    /// </summary>
    public string Month { get; set; }
    public decimal UnpaidAmount { get; set; }
    public int Count { get; set; }
}

public class UpcomingInstallmentsChartDto { public List<UpcomingInstallmentsMonthDto> Months { get; set; } }
