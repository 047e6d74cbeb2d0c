/*
 * Handles customer addresses through CrudService, with one Validate hook shared by create and
 * update that checks the customer exists and keeps a single primary address per customer and
 * address type.
 */
using Microsoft.EntityFrameworkCore;
using PribeVik.Application.Common.Services;
using PribeVik.Application.Crm.Interfaces;
using PribeVik.Application.Crm.Services.Customers.Dtos;
using PribeVik.Common.Models.Responses;
using PribeVik.Domain.Crm;
using PribeVik.Infrastructure.Persistence;

namespace PribeVik.Application.Crm.Services.Customers;

public class CustomerAddressService(ApplicationDbContext db) : CrudService<CustomerAddress>(db, "Customer address"), ICustomerAddressService
{
    /// <summary>
    /// Clearing the other primaries only changes tracked rows, which the following SaveAsync in
    /// CrudService writes. Example: a customer has primary address 10; saving another primary
    /// address of the same type leaves address 10 with IsPrimary false. x.Id != a.Id stops an
    /// updated address from clearing itself.
    /// </summary>
    private async Task<string> Validate(CustomerAddress a)
    {
        if (!await Db.Customers.AnyAsync(c => c.Id == a.CustomerId)) return "Customer not found";
        if (a.IsPrimary)
            await Set.Where(x => x.CustomerId == a.CustomerId && x.AddressType == a.AddressType && x.IsPrimary && x.Id != a.Id).ForEachAsync(x => x.IsPrimary = false);
        return null;
    }

    public Task<Response<CreateCustomerAddressResDto>> CreateCustomerAddressAsync(CreateCustomerAddressReqDto request) => CreateAsync<CreateCustomerAddressResDto>(request, Validate);

    public Task<Response<GetCustomerAddressResDto>> GetCustomerAddressByIdAsync(long id) => GetByIdAsync<GetCustomerAddressResDto>(id);

    /// <summary>
    /// A null CustomerId lists every customer's addresses; the keyword matches AddressLine or City.
    /// </summary>
    public Task<Response<ResponseListDto<GetCustomerAddressListResDto>>> GetCustomerAddressesAsync(GetCustomerAddressListReqDto r) =>
        GetListAsync<GetCustomerAddressListResDto>(Set.Where(a => (r.CustomerId == null || a.CustomerId == r.CustomerId)
            && (string.IsNullOrEmpty(r.Keyword) || a.AddressLine.Contains(r.Keyword) || a.City.Contains(r.Keyword))), r);

    public Task<Response<bool>> UpdateCustomerAddressAsync(long id, UpdateCustomerAddressReqDto request) => UpdateAsync(id, request, Validate);

    public Task<Response<bool>> DeleteCustomerAddressAsync(long id) => DeleteAsync(id);
}
