/*
 * Serves payment plan configurations over HTTP at api/esm/payment-plan-configs with create,
 * get-by-id, filtered list, update and delete. Each action awaits one call on
 * IPaymentPlanConfigService and returns its Response unchanged inside HTTP 200. Whether the
 * operation succeeded is carried in that Response, not in the status code.
 */
using PribeVik.Application.Esm.Services.PaymentPlanConfigs.Dtos;
using PribeVik.Application.Esm.Interfaces;
using PribeVik.Common.Models;
using PribeVik.Common.Models.Responses;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using System.Threading.Tasks;

namespace PribeVik.WebAPI.Controllers.Esm;

[Route("api/esm/payment-plan-configs")]
[ApiController]
[Authorize]
public class PaymentPlanConfigController : BaseController<PaymentPlanConfigController>
{
    /// <summary>
    /// ASP.NET Core builds a new controller for each request, so this service instance is used only
    /// for the current request.
    /// </summary>
    private readonly IPaymentPlanConfigService _paymentPlanConfigService;

    public PaymentPlanConfigController(IPaymentPlanConfigService paymentPlanConfigService)
    {
        _paymentPlanConfigService = paymentPlanConfigService;
    }

    [HttpPost]
    public async Task<ActionResult<Response<CreatePaymentPlanConfigResDto>>> CreatePaymentPlanConfig(
        [FromBody] CreatePaymentPlanConfigReqDto request)
    {
        var result = await _paymentPlanConfigService.CreatePaymentPlanConfigAsync(request);
        return Ok(result);
    }

    [HttpGet("{id}")]
    public async Task<ActionResult<Response<GetPaymentPlanConfigResDto>>> GetPaymentPlanConfigById(long id)
    {
        var result = await _paymentPlanConfigService.GetPaymentPlanConfigByIdAsync(id);
        return Ok(result);
    }

    /// <summary>
    /// The list request's fields bind from the query string, so this GET needs no body.
    /// </summary>
    [HttpGet]
    public async Task<ActionResult<Response<ResponseListDto<GetPaymentPlanConfigListResDto>>>> GetPaymentPlanConfigs(
        [FromQuery] GetPaymentPlanConfigListReqDto request)
    {
        var result = await _paymentPlanConfigService.GetPaymentPlanConfigsAsync(request);
        return Ok(result);
    }

    [HttpPut("{id}")]
    public async Task<ActionResult<Response<bool>>> UpdatePaymentPlanConfig(
        long id,
        [FromBody] UpdatePaymentPlanConfigReqDto request)
    {
        // The route id selects the record and the body supplies the new values. The bool in the
        // Response reports the service's outcome.
        var result = await _paymentPlanConfigService.UpdatePaymentPlanConfigAsync(id, request);
        return Ok(result);
    }

    [HttpDelete("{id}")]
    public async Task<ActionResult<Response<bool>>> DeletePaymentPlanConfig(long id)
    {
        // A missing id is not turned into 404 here, so any not-found result reaches the client as
        // 200 with the service's Response.
        var result = await _paymentPlanConfigService.DeletePaymentPlanConfigAsync(id);
        return Ok(result);
    }
}
