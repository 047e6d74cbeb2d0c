/*
 * Maps payment requests at api/fms/payments onto the injected payment service: create, get by id,
 * filtered list, update and delete. Each action awaits the service and returns its Response with
 * status 200, which leaves success or failure to the body. Authentication is required for all of
 * them.
 */
using PribeVik.Application.Fms.Interfaces;
using PribeVik.Application.Fms.Services.Payments.Dtos;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;

namespace PribeVik.WebAPI.Controllers.Fms;

[Route("api/fms/payments")]
[ApiController]
[Authorize]
public class PaymentController(IPaymentService paymentService) : BaseController<PaymentController>
{
    private readonly IPaymentService _paymentService = paymentService;

    [HttpPost]
    public async Task<ActionResult<PribeVik.Common.Models.Responses.Response<CreatePaymentResDto>>> CreatePayment([FromBody] CreatePaymentReqDto request)
    {
        var result = await _paymentService.CreatePaymentAsync(request);
        return Ok(result);
    }

    [HttpGet("{id}")]
    public async Task<ActionResult<PribeVik.Common.Models.Responses.Response<GetPaymentResDto>>> GetPaymentById(long id)
    {
        var result = await _paymentService.GetPaymentByIdAsync(id);
        return Ok(result);
    }

    [HttpGet]
    public async Task<ActionResult<PribeVik.Common.Models.Responses.Response<PribeVik.Common.Models.Responses.ResponseListDto<GetPaymentListResDto>>>> GetPayments([FromQuery] GetPaymentListReqDto request)
    {
        // Query-string values bind into the list request, and the reply wraps a ResponseListDto of
        // list rows.
        var result = await _paymentService.GetPaymentsAsync(request);
        return Ok(result);
    }

    [HttpPut("{id}")]
    public async Task<ActionResult<PribeVik.Common.Models.Responses.Response<bool>>> UpdatePayment(long id, [FromBody] UpdatePaymentReqDto request)
    {
        var result = await _paymentService.UpdatePaymentAsync(id, request);
        return Ok(result);
    }

    [HttpDelete("{id}")]
    public async Task<ActionResult<PribeVik.Common.Models.Responses.Response<bool>>> DeletePayment(long id)
    {
        // The deletion outcome is the bool inside the Response; the HTTP status stays 200 either
        // way.
        var result = await _paymentService.DeletePaymentAsync(id);
        return Ok(result);
    }
}
