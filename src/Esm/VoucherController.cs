/*
 * Exposes voucher reads, updates and deletes under api/esm/vouchers. Each action forwards to
 * IVoucherService and returns its Response in a 200 OK. Vouchers can be fetched singly by id, as a
 * filtered list built from query-string fields, or as a list keyed by a booking id. Update and
 * delete act on the id in the route.
 */
using PribeVik.Application.Esm.Interfaces;
using PribeVik.Application.Esm.Services.Vouchers.Dtos;
using PribeVik.Common.Models.Responses;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;

namespace PribeVik.WebAPI.Controllers.Esm;

/// <summary>
/// ESM voucher controller
/// </summary>
[Route("api/esm/vouchers")]
[ApiController]
[Authorize]
public class VoucherController : BaseController<VoucherController>
{
    private readonly IVoucherService _voucherService;

    public VoucherController(IVoucherService voucherService)
    {
        _voucherService = voucherService;
    }

    /// <summary>
    /// Get voucher by id
    /// </summary>
    [HttpGet("{id}")]
    public async Task<ActionResult<Response<GetVoucherResDto>>> GetVoucherById(long id)
    {
        Response<GetVoucherResDto> response = await _voucherService.GetVoucherByIdAsync(id);
        return Ok(response);
    }

    /// <summary>
    /// Get vouchers list
    /// </summary>
    [HttpGet]
    public async Task<ActionResult<Response<ResponseListDto<GetVoucherListResDto>>>> GetVouchers([FromQuery] GetVoucherListReqDto request)
    {
        Response<ResponseListDto<GetVoucherListResDto>> response = await _voucherService.GetVouchersAsync(request);
        return Ok(response);
    }

    /// <summary>
    /// Get vouchers by booking id
    /// </summary>
    [HttpGet("booking/{bookingId}")]
    public async Task<ActionResult<Response<List<GetVoucherListResDto>>>> GetVouchersByBookingId(long bookingId)
    {
        // The booking/{bookingId} route has two segments, so it never collides with the
        // single-segment {id} route. Unlike the general list, it returns a plain List with no
        // ResponseListDto wrapper.
        Response<List<GetVoucherListResDto>> response = await _voucherService.GetVouchersByBookingIdAsync(bookingId);
        return Ok(response);
    }

    /// <summary>
    /// Update voucher
    /// </summary>
    [HttpPut("{id}")]
    public async Task<ActionResult<Response<bool>>> UpdateVoucher(long id, [FromBody] UpdateVoucherReqDto request)
    {
        Response<bool> response = await _voucherService.UpdateVoucherAsync(id, request);
        return Ok(response);
    }

    /// <summary>
    /// Delete voucher
    /// </summary>
    [HttpDelete("{id}")]
    public async Task<ActionResult<Response<bool>>> DeleteVoucher(long id)
    {
        // Success is reported in the Response body; the action returns 200 whatever the service
        // decided.
        Response<bool> response = await _voucherService.DeleteVoucherAsync(id);
        return Ok(response);
    }
}
