/*
 * Handles customer contacts through CrudService, with one Validate hook shared by create and
 * update that checks the customer exists and keeps a single primary contact per customer and
 * contact type.
 */
using Microsoft.EntityFrameworkCore;
using PribeVik.Application.Common.Services;
using PribeVik.Application.Crm.Interfaces;
using PribeVik.Application.Crm.Services.Customers.Dtos;
using PribeVik.Common.Models.Responses;
using PribeVik.Domain.Crm;
using PribeVik.Infrastructure.Persistence;

namespace PribeVik.Application.Crm.Services.Customers;

public class CustomerContactService(ApplicationDbContext db) : CrudService<CustomerContact>(db, "Customer contact"), ICustomerContactService
{
    /// <summary>
    /// Other primaries are only changed in the tracker and are written by the SaveAsync that
    /// follows; x.Id != c.Id keeps an updated contact from clearing its own flag.
    /// </summary>
    private async Task<string> Validate(CustomerContact c)
    {
        if (!await Db.Customers.AnyAsync(x => x.Id == c.CustomerId)) return "Customer not found";
        if (c.IsPrimary)
            await Set.Where(x => x.CustomerId == c.CustomerId && x.ContactType == c.ContactType && x.IsPrimary && x.Id != c.Id).ForEachAsync(x => x.IsPrimary = false);
        return null;
    }

    public Task<Response<CreateCustomerContactResDto>> CreateCustomerContactAsync(CreateCustomerContactReqDto request) => CreateAsync<CreateCustomerContactResDto>(request, Validate);

    public Task<Response<GetCustomerContactResDto>> GetCustomerContactByIdAsync(long id) => GetByIdAsync<GetCustomerContactResDto>(id);

    /// <summary>
    /// A null CustomerId lists contacts of every customer; the keyword matches Value only.
    /// </summary>
    public Task<Response<ResponseListDto<GetCustomerContactListResDto>>> GetCustomerContactsAsync(GetCustomerContactListReqDto r) =>
        GetListAsync<GetCustomerContactListResDto>(Set.Where(c => (r.CustomerId == null || c.CustomerId == r.CustomerId)
            && (string.IsNullOrEmpty(r.Keyword) || c.Value.Contains(r.Keyword))), r);

    public Task<Response<bool>> UpdateCustomerContactAsync(long id, UpdateCustomerContactReqDto request) => UpdateAsync(id, request, Validate);

    public Task<Response<bool>> DeleteCustomerContactAsync(long id) => DeleteAsync(id);
}
