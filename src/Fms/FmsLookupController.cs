/*
 * Serves read-only lookup lists for the finance module, each under its own GET path below
 * api/fms/lookups. They cover account types, payment and journal statuses, payment methods, bank
 * accounts and general ledger accounts. Every action takes no input, awaits one method on the
 * lookup service and returns that service's Response, which wraps a list of FmsLookupItemDto, with
 * status 200.
 */
using PribeVik.Application.Fms.Interfaces;
using PribeVik.Application.Fms.Services.Lookups.Dtos;
using PribeVik.Common.Models.Responses;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;

namespace PribeVik.WebAPI.Controllers.Fms;

/// <summary>
/// [Authorize] on the class means every route here needs an authenticated caller, and no action
/// overrides it with AllowAnonymous.
/// </summary>
[Route("api/fms/lookups")]
[ApiController]
[Authorize]
public class FmsLookupController : BaseController<FmsLookupController>
{
    /// <summary>
    /// This is the only dependency. The controller keeps no state of its own, so each request
    /// depends only on what this service returns.
    /// </summary>
    private readonly IFmsLookupService _fmsLookupService;

    public FmsLookupController(IFmsLookupService fmsLookupService)
    {
        _fmsLookupService = fmsLookupService;
    }

    /// <summary>
    /// Ok is used unconditionally, so a failure reported inside the Response object still reaches
    /// the client with HTTP 200. Callers must inspect the envelope, not the status code.
    /// </summary>
    [HttpGet("bank-account-types")]
    public async Task<ActionResult<Response<List<FmsLookupItemDto>>>> GetBankAccountTypes()
    {
        var result = await _fmsLookupService.GetBankAccountTypesAsync();
        return Ok(result);
    }

    [HttpGet("payment-statuses")]
    public async Task<ActionResult<Response<List<FmsLookupItemDto>>>> GetPaymentStatuses()
    {
        var result = await _fmsLookupService.GetPaymentStatusesAsync();
        return Ok(result);
    }

    [HttpGet("payment-instrument-methods")]
    public async Task<ActionResult<Response<List<FmsLookupItemDto>>>> GetPaymentInstrumentMethods()
    {
        var result = await _fmsLookupService.GetPaymentInstrumentMethodsAsync();
        return Ok(result);
    }

    [HttpGet("payment-clearing-statuses")]
    public async Task<ActionResult<Response<List<FmsLookupItemDto>>>> GetPaymentClearingStatuses()
    {
        var result = await _fmsLookupService.GetPaymentClearingStatusesAsync();
        return Ok(result);
    }

    [HttpGet("gl-account-types")]
    public async Task<ActionResult<Response<List<FmsLookupItemDto>>>> GetGlAccountTypes()
    {
        var result = await _fmsLookupService.GetGlAccountTypesAsync();
        return Ok(result);
    }

    [HttpGet("gl-period-statuses")]
    public async Task<ActionResult<Response<List<FmsLookupItemDto>>>> GetGlPeriodStatuses()
    {
        var result = await _fmsLookupService.GetGlPeriodStatusesAsync();
        return Ok(result);
    }

    [HttpGet("gl-journal-source-types")]
    public async Task<ActionResult<Response<List<FmsLookupItemDto>>>> GetGlJournalSourceTypes()
    {
        var result = await _fmsLookupService.GetGlJournalSourceTypesAsync();
        return Ok(result);
    }

    [HttpGet("gl-journal-statuses")]
    public async Task<ActionResult<Response<List<FmsLookupItemDto>>>> GetGlJournalStatuses()
    {
        var result = await _fmsLookupService.GetGlJournalStatusesAsync();
        return Ok(result);
    }

    [HttpGet("payment-methods")]
    public async Task<ActionResult<Response<List<FmsLookupItemDto>>>> GetPaymentMethods()
    {
        var result = await _fmsLookupService.GetPaymentMethodsAsync();
        return Ok(result);
    }

    /// <summary>
    /// This endpoint and gl-accounts share names with the bank-accounts and gl-accounts resource
    /// controllers. They return only the flat lookup item shape, not those controllers' detail or
    /// list DTOs.
    /// </summary>
    [HttpGet("bank-accounts")]
    public async Task<ActionResult<Response<List<FmsLookupItemDto>>>> GetBankAccounts()
    {
        var result = await _fmsLookupService.GetBankAccountsAsync();
        return Ok(result);
    }

    [HttpGet("gl-accounts")]
    public async Task<ActionResult<Response<List<FmsLookupItemDto>>>> GetGlAccounts()
    {
        var result = await _fmsLookupService.GetGlAccountsAsync();
        return Ok(result);
    }
}
