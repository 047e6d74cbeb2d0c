using PribeVik.Application.Crm.Interfaces;
using PribeVik.Application.Crm.Services.Customers.Dtos;
using PribeVik.Common.Models.Responses;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;

namespace PribeVik.WebAPI.Controllers.Crm
{
    /// <summary>
    /// Create and update bind from multipart form data rather than JSON, unlike contacts and
    /// relationships.
    /// </summary>
    [Route("api/crm/customers")]
    [ApiController]
    [Authorize]
    public class CustomerController : BaseController<CustomerController>
    {
        private readonly ICustomerService _customerService;

        public CustomerController(ICustomerService customerService)
        {
            _customerService = customerService;
        }

        /// <summary>
        /// Creates a new customer.
        /// Accepts multipart/form-data.
        /// </summary>
        [HttpPost]
        public async Task<ActionResult<Response<CreateCustomerResDto>>> CreateCustomer([FromForm] CreateCustomerReqDto request)
        {
            // Failures from the service come back inside the Response with HTTP 200, not as an
            // error status.
            var result = await _customerService.CreateCustomerAsync(request);
            return Ok(result);
        }

        /// <summary>
        /// Retrieves a customer by its unique identifier.
        /// </summary>
        [HttpGet("{id}")]
        public async Task<ActionResult<Response<GetCustomerResDto>>> GetCustomerById(long id)
        {
            var result = await _customerService.GetCustomerByIdAsync(id);
            return Ok(result);
        }

        /// <summary>
        /// Retrieves a paginated list of customers.
        /// </summary>
        [HttpGet]
        public async Task<ActionResult<Response<ResponseListDto<GetCustomerListResDto>>>> GetCustomers([FromQuery] GetCustomerListReqDto request)
        {
            var result = await _customerService.GetCustomersAsync(request);
            return Ok(result);
        }

        /// <summary>
        /// Downloads a customer report based on the provided request criteria.
        /// The report is generated in either PDF or Excel format, depending on the user's request.
        /// </summary>
        [HttpGet("download-report")]
        public async Task<ActionResult> DownloadCustomerReport([FromQuery] CustomerReportRequestDto request)
        {
            var result = await _customerService.DownloadCustomerReportAsync(request);

            // A failed result, a null byte array or an empty one all yield 400 with the service
            // Response as body, so a client never receives a zero-byte file.
            if (!result.IsSuccess || result.Result == null || result.Result.Length == 0)
            {
                return BadRequest(result);
            }

            // A missing format defaults to PDF, and case and surrounding spaces are ignored, so "
            // Excel " selects Excel.
            var format = (request.Format ?? "pdf").Trim().ToLowerInvariant();
            // Only the exact value "excel" gives an xlsx file; any other value, including a
            // misspelling, is served as PDF. This must match how the service chose the bytes, or
            // the content type will not fit the payload.
            var (contentType, extension) = format == "excel"
                ? ("application/vnd.openxmlformats-officedocument.spreadsheetml.sheet", "xlsx")
                : ("application/pdf", "pdf");

            // The timestamp is UTC to the second, for example CustomerReport_20240131154502.pdf,
            // so two downloads in the same second get the same name.
            var fileName = $"CustomerReport_{DateTime.UtcNow:yyyyMMddHHmmss}.{extension}";
            return File(result.Result, contentType, fileName);
        }

        /// <summary>
        /// Updates an existing customer.
        /// Accepts multipart/form-data.
        /// </summary>
        [HttpPut("{id}")]
        public async Task<ActionResult<Response<bool>>> UpdateCustomer(long id, [FromForm] UpdateCustomerReqDto request)
        {
            var result = await _customerService.UpdateCustomerAsync(id, request);
            return Ok(result);
        }

        /// <summary>
        /// Deletes a customer by its unique identifier.
        /// </summary>
        [HttpDelete("{id}")]
        public async Task<ActionResult<Response<bool>>> DeleteCustomer(long id)
        {
            var result = await _customerService.DeleteCustomerAsync(id);
            return Ok(result);
        }
    }
}
