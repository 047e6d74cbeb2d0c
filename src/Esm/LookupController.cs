/*
 * Returns lookup lists under api/esm/lookups for authenticated callers. The fixed lists take no
 * parameters and come straight from the lookup service. The searchable lists pass a search text
 * and page size to the searchable lookup service. The customer lookup instead reuses the CRM
 * customer listing: it requests the first page and projects each customer to an id, a display name
 * and a CNIC.
 */
using PribeVik.Application.Crm.Interfaces;
using PribeVik.Application.Esm.Interfaces;
using PribeVik.Application.Esm.Services.Lookups.Dtos;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using PribeVik.Common.Models.Responses;

namespace PribeVik.WebAPI.Controllers.Esm;

[Route("api/esm/lookups")]
[ApiController]
[Authorize]
public class LookupController(ILookupService lookupService, IEsmSearchableLookupService searchableLookupService, ICustomerService customerService) : BaseController<LookupController>
{
    private readonly ILookupService _lookupService = lookupService;
    private readonly IEsmSearchableLookupService _searchableLookupService = searchableLookupService;
    private readonly ICustomerService _customerService = customerService;

    [HttpGet("feature-types")]
    public async Task<ActionResult<Response<List<FeatureTypeLookupResDto>>>> GetFeatureTypes()
    {
        var response = await _lookupService.GetFeatureTypesAsync();
        return Ok(response);
    }

    [HttpGet("voucher-types")]
    public async Task<ActionResult<Response<List<VoucherTypeLookupResDto>>>> GetVoucherTypes()
    {
        var response = await _lookupService.GetVoucherTypesAsync();
        return Ok(response);
    }

    [HttpGet("voucher-statuses")]
    public async Task<ActionResult<Response<List<VoucherStatusLookupResDto>>>> GetVoucherStatuses()
    {
        var response = await _lookupService.GetVoucherStatusesAsync();
        return Ok(response);
    }

    [HttpGet("plot-file-statuses")]
    public async Task<ActionResult<Response<List<PlotFileStatusLookupResDto>>>> GetPlotFileStatuses()
    {
        var response = await _lookupService.GetPlotFileStatusesAsync();
        return Ok(response);
    }

    [HttpGet("plot-use-types")]
    public async Task<ActionResult<Response<List<PlotUseTypeLookupResDto>>>> GetPlotUseTypes()
    {
        var response = await _lookupService.GetPlotUseTypesAsync();
        return Ok(response);
    }

    [HttpGet("plot-files")]
    public async Task<ActionResult<Response<List<PlotFileLookupResDto>>>> GetPlotFilesLookup(
        [FromQuery] string? search,
        [FromQuery] int pageSize = 20)
    {
        // Search and pageSize go through exactly as received, so unlike the customer lookup a
        // value of 0 or a negative value reaches the service unchanged.
        var response = await _searchableLookupService.GetPlotFilesLookupAsync(search, pageSize);
        return Ok(response);
    }

    [HttpGet("blocks")]
    public async Task<ActionResult<Response<List<BlockLookupResDto>>>> GetBlocksLookup(
        [FromQuery] string? search,
        [FromQuery] int pageSize = 20)
    {
        var response = await _searchableLookupService.GetBlocksLookupAsync(search, pageSize);
        return Ok(response);
    }

    [HttpGet("block-streets")]
    public async Task<ActionResult<Response<List<BlockStreetLookupResDto>>>> GetBlockStreetsLookup(
        [FromQuery] string? search,
        [FromQuery] long? blockId,
        [FromQuery] int pageSize = 20)
    {
        // The optional blockId travels alongside the search text, and how it narrows the results
        // is left to the service.
        var response = await _searchableLookupService.GetBlockStreetsLookupAsync(search, blockId, pageSize);
        return Ok(response);
    }

    [HttpGet("payment-plans")]
    public async Task<ActionResult<Response<List<PaymentPlanLookupResDto>>>> GetPaymentPlansLookup(
        [FromQuery] string? search,
        [FromQuery] int pageSize = 20)
    {
        var response = await _searchableLookupService.GetPaymentPlansLookupAsync(search, pageSize);
        return Ok(response);
    }

    [HttpGet("customers")]
    public async Task<ActionResult<Response<List<CustomerLookupResDto>>>> GetCustomersLookup(
        [FromQuery] string? search,
        [FromQuery] int pageSize = 20)
    {
        // The search text becomes the keyword, only page 1 is ever requested, and pageSize is
        // clamped to 1 to 100, so 0 becomes 1, 500 becomes 100 and 20 stays 20.
        var request = new Application.Crm.Services.Customers.Dtos.GetCustomerListReqDto
        {
            Keyword = search,
            PageNumber = 1,
            PageSize = Math.Min(Math.Max(pageSize, 1), 100)
        };

        var response = await _customerService.GetCustomersAsync(request);
        // A failed call or a missing item list still yields 200 with an empty list, and it carries
        // over the original IsSuccess and Message.
        if (!response.IsSuccess || response.Result?.Items is null)
        {
            return Ok(new Response<List<CustomerLookupResDto>>
            {
                IsSuccess = response.IsSuccess,
                Message = response.Message,
                Result = []
            });
        }

        // The three names are joined with spaces, then one pass of double-space replacement plus
        // trimming removes the gap left by an empty or null middle name, so "A", null, "B" gives
        // "A B".
        var items = response.Result.Items.Select(c => new CustomerLookupResDto
        {
            Id = c.Id,
            DisplayName = $"{c.FirstName} {c.MiddleName} {c.LastName}".Replace("  ", " ").Trim(),
            CNIC = c.CNIC
        }).ToList();

        // IsSuccess is set to true directly because this point is reached only when the CRM call
        // succeeded with items.
        return Ok(new Response<List<CustomerLookupResDto>>
        {
            IsSuccess = true,
            Message = response.Message,
            Result = items
        });
    }
}
