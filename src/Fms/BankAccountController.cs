/*
 * Exposes create, read, list, update and delete of bank accounts over HTTP under
 * api/fms/bank-accounts. Each request goes straight to the injected bank account service, and the
 * service's Response envelope is returned unchanged with status 200.
 */
using PribeVik.Application.Fms.Interfaces;
using PribeVik.Application.Fms.Services.BankAccounts.Dtos;
using PribeVik.Common.Models.Responses;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;

namespace PribeVik.WebAPI.Controllers.Fms;

[Route("api/fms/bank-accounts")]
[ApiController]
[Authorize]
public class BankAccountController : BaseController<BankAccountController>
{
    /// <summary>
    /// Every action hands its work to this service. The controller adds no checks of its own beyond
    /// model binding.
    /// </summary>
    private readonly IBankAccountService _service;

    public BankAccountController(IBankAccountService service)
    {
        _service = service;
    }

    [HttpPost]
    public async Task<ActionResult<Response<CreateBankAccountResDto>>> Create([FromBody] CreateBankAccountReqDto request)
    {
        var result = await _service.CreateAsync(request);
        return Ok(result);
    }

    /// <summary>
    /// The id segment has no route constraint, so a non-numeric value fails binding and
    /// [ApiController] answers 400 before the service is called.
    /// </summary>
    [HttpGet("{id}")]
    public async Task<ActionResult<Response<GetBankAccountResDto>>> GetById(long id)
    {
        var result = await _service.GetByIdAsync(id);
        return Ok(result);
    }

    [HttpGet]
    public async Task<ActionResult<Response<ResponseListDto<GetBankAccountListResDto>>>> GetList([FromQuery] GetBankAccountListReqDto request)
    {
        var result = await _service.GetListAsync(request);
        return Ok(result);
    }

    [HttpPut("{id}")]
    public async Task<ActionResult<Response<bool>>> Update(long id, [FromBody] UpdateBankAccountReqDto request)
    {
        var result = await _service.UpdateAsync(id, request);
        return Ok(result);
    }

    [HttpDelete("{id}")]
    public async Task<ActionResult<Response<bool>>> Delete(long id)
    {
        var result = await _service.DeleteAsync(id);
        return Ok(result);
    }
}
