/*
 * Handles customers through CrudService, adding a unique-CNIC rule and an optional profile image
 * on create and update. One Filter method feeds both the paged list and the report, so both return
 * the same rows for the same filters.
 */
using Microsoft.EntityFrameworkCore;
using PribeVik.Application.Common.Interfaces;
using PribeVik.Application.Common.Services;
using PribeVik.Application.Crm.Interfaces;
using PribeVik.Application.Crm.Services.Customers.Dtos;
using PribeVik.Common.Models.Responses;
using PribeVik.Domain.Crm;
using PribeVik.Infrastructure.Persistence;

namespace PribeVik.Application.Crm.Services.Customers;

public class CustomerService(ApplicationDbContext db, IFileStorageService files) : CrudService<Customer>(db, "Customer"), ICustomerService
{
    /// <summary>
    /// CNIC uniqueness is checked first, skipping empty CNICs and the customer's own row, so a
    /// duplicate stops before any file is stored. A null from the file store, which the interface
    /// gives when no file is sent, keeps the existing ProfileImageUrl.
    /// </summary>
    private async Task<string> Validate(Customer customer, IFormFile image)
    {
        if (!string.IsNullOrEmpty(customer.CNIC) && await Set.AnyAsync(c => c.CNIC == customer.CNIC && c.Id != customer.Id))
            return "CNIC already exists";
        customer.ProfileImageUrl = await files.SaveAsync(image, "customers") ?? customer.ProfileImageUrl;
        return null;
    }

    /// <summary>
    /// The keyword matches any of the name parts, CNIC, Email or Phone; a null CustomerType means
    /// any type.
    /// </summary>
    private IQueryable<Customer> Filter(GetCustomerListReqDto r) => Set.Where(c =>
        (string.IsNullOrEmpty(r.Keyword) || c.FirstName.Contains(r.Keyword) || c.LastName.Contains(r.Keyword) || c.CNIC.Contains(r.Keyword)
            || c.Email.Contains(r.Keyword) || c.Phone.Contains(r.Keyword))
        && (r.CustomerType == null || c.CustomerType == r.CustomerType));

    public Task<Response<CreateCustomerResDto>> CreateCustomerAsync(CreateCustomerReqDto request) =>
        CreateAsync<CreateCustomerResDto>(request, c => Validate(c, request.ProfileImage));

    public Task<Response<GetCustomerResDto>> GetCustomerByIdAsync(long id) => GetByIdAsync<GetCustomerResDto>(id);

    public Task<Response<ResponseListDto<GetCustomerListResDto>>> GetCustomersAsync(GetCustomerListReqDto request) =>
        GetListAsync<GetCustomerListResDto>(Filter(request), request);

    /// <summary>
    /// Report rows use the list DTO's columns and ignore paging.
    /// </summary>
    public Task<Response<byte[]>> DownloadCustomerReportAsync(CustomerReportRequestDto request) =>
        ReportAsync<GetCustomerListResDto>(Filter(request), request.Format);

    public Task<Response<bool>> UpdateCustomerAsync(long id, UpdateCustomerReqDto request) =>
        UpdateAsync(id, request, c => Validate(c, request.ProfileImage));

    public Task<Response<bool>> DeleteCustomerAsync(long id) => DeleteAsync(id);
}
