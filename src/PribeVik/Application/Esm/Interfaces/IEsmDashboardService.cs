/*
 * Contract for three read-only dashboard datasets: summary counts, pie chart data and an upcoming
 * installments chart, each wrapped in a Response.
 */
using PribeVik.Application.Esm.Services.Dashboard.Dto;
using PribeVik.Common.Models.Responses;

namespace PribeVik.Application.Esm.Interfaces;

public interface IEsmDashboardService
{
    Task<Response<EsmDashboardCountsDto>> GetDashboardCountsAsync();
    Task<Response<EsmDashboardPieChartsDto>> GetDashboardPieChartsAsync();
    Task<Response<UpcomingInstallmentsChartDto>> GetUpcomingInstallmentsChartAsync();
}
