/*
 * Handles people related to a customer through CrudService; create and update share one check that
 * the customer exists, and delete uses the base usage check.
 */
using Microsoft.EntityFrameworkCore;
using PribeVik.Application.Common.Services;
using PribeVik.Application.Crm.Interfaces;
using PribeVik.Application.Crm.Services.Customers.Dtos;
using PribeVik.Common.Models.Responses;
using PribeVik.Domain.Crm;
using PribeVik.Infrastructure.Persistence;

namespace PribeVik.Application.Crm.Services.Customers;

public class CustomerRelationshipService(ApplicationDbContext db) : CrudService<CustomerRelationship>(db, "Customer relationship"), ICustomerRelationshipService
{
    /// <summary>
    /// Unlike addresses and contacts, there is no primary flag to maintain, so existence of the
    /// customer is the only rule.
    /// </summary>
    private async Task<string> Validate(CustomerRelationship r) =>
        await Db.Customers.AnyAsync(c => c.Id == r.CustomerId) ? null : "Customer not found";

    public Task<Response<CreateCustomerRelationshipResDto>> CreateCustomerRelationshipAsync(CreateCustomerRelationshipReqDto request) => CreateAsync<CreateCustomerRelationshipResDto>(request, Validate);

    public Task<Response<GetCustomerRelationshipResDto>> GetCustomerRelationshipByIdAsync(long id) => GetByIdAsync<GetCustomerRelationshipResDto>(id);

    /// <summary>
    /// A null CustomerId lists every customer's relationships; the keyword matches Name or CNIC.
    /// </summary>
    public Task<Response<ResponseListDto<GetCustomerRelationshipListResDto>>> GetCustomerRelationshipsAsync(GetCustomerRelationshipListReqDto r) =>
        GetListAsync<GetCustomerRelationshipListResDto>(Set.Where(x => (r.CustomerId == null || x.CustomerId == r.CustomerId)
            && (string.IsNullOrEmpty(r.Keyword) || x.Name.Contains(r.Keyword) || x.CNIC.Contains(r.Keyword))), r);

    public Task<Response<bool>> UpdateCustomerRelationshipAsync(long id, UpdateCustomerRelationshipReqDto request) => UpdateAsync(id, request, Validate);

    public Task<Response<bool>> DeleteCustomerRelationshipAsync(long id) => DeleteAsync(id);
}
