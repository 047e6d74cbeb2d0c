/*
 * Exposes three read-only, authenticated GET endpoints under api/esm/dashboard: summary counts,
 * pie-chart data and an upcoming-installments chart. Each action awaits a single call on the
 * injected dashboard service and passes its Response envelope back inside a 200 OK without
 * inspecting it. Success or failure therefore reaches the client only through the envelope, not
 * through the HTTP status.
 */
using PribeVik.Application.Esm.Interfaces;
using PribeVik.Application.Esm.Services.Dashboard.Dto;
using PribeVik.Common.Models.Responses;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;

namespace PribeVik.WebAPI.Controllers.Esm;

[Route("api/esm/dashboard")]
[ApiController]
[Authorize]
public class DashboardController(IEsmDashboardService dashboardService) : BaseController<DashboardController>
{
    private readonly IEsmDashboardService _dashboardService = dashboardService;

    [HttpGet("counts")]
    public async Task<ActionResult<Response<EsmDashboardCountsDto>>> GetDashboardCounts()
    {
        var response = await _dashboardService.GetDashboardCountsAsync();
        return Ok(response);
    }

    [HttpGet("pie-charts")]
    public async Task<ActionResult<Response<EsmDashboardPieChartsDto>>> GetDashboardPieCharts()
    {
        var response = await _dashboardService.GetDashboardPieChartsAsync();
        return Ok(response);
    }

    [HttpGet("upcoming-installments")]
    public async Task<ActionResult<Response<UpcomingInstallmentsChartDto>>> GetUpcomingInstallmentsChart()
    {
        var response = await _dashboardService.GetUpcomingInstallmentsChartAsync();
        return Ok(response);
    }
}
