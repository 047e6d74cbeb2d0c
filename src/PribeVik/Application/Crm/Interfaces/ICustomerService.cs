/*
 * Contract for customer create, read, list, report, update and delete, each result wrapped in a
 * Response.
 */
using PribeVik.Application.Crm.Services.Customers.Dtos;
using PribeVik.Common.Models.Responses;

namespace PribeVik.Application.Crm.Interfaces;

public interface ICustomerService
{
    Task<Response<CreateCustomerResDto>> CreateCustomerAsync(CreateCustomerReqDto request);
    Task<Response<GetCustomerResDto>> GetCustomerByIdAsync(long id);
    Task<Response<ResponseListDto<GetCustomerListResDto>>> GetCustomersAsync(GetCustomerListReqDto request);
    /// <summary>
    /// Returns file bytes in the requested format, built from the same filters as
    /// GetCustomersAsync.
    /// </summary>
    Task<Response<byte[]>> DownloadCustomerReportAsync(CustomerReportRequestDto request);
    Task<Response<bool>> UpdateCustomerAsync(long id, UpdateCustomerReqDto request);
    Task<Response<bool>> DeleteCustomerAsync(long id);
}
