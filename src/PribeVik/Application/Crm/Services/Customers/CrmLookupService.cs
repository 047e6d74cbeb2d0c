/*
 * Serves the CRM lookup lists from enums, with no database access; each public method only picks
 * the enum and the DTO type.
 */
using PribeVik.Application.Crm.Interfaces;
using PribeVik.Application.Crm.Services.Customers.Dtos;
using PribeVik.Common.Models;
using PribeVik.Common.Models.Responses;
using PribeVik.Domain.Crm;

namespace PribeVik.Application.Crm.Services.Customers;

public class CrmLookupService : ICrmLookupService
{
    /// <summary>
    /// Wraps the synchronous LookupItemDto.FromEnum result in a completed task so it fits the async
    /// interface.
    /// </summary>
    private static Task<Response<List<T>>> Get<TEnum, T>() where TEnum : struct, Enum where T : LookupItemDto, new() =>
        Task.FromResult(Response<List<T>>.Success(LookupItemDto.FromEnum<TEnum, T>(), "Lookups retrieved successfully"));

    public Task<Response<List<ContactTypeLookupResDto>>> GetContactTypesAsync() => Get<ContactType, ContactTypeLookupResDto>();
    public Task<Response<List<AddressTypeLookupResDto>>> GetAddressTypesAsync() => Get<AddressType, AddressTypeLookupResDto>();
    public Task<Response<List<RelationshipTypeLookupResDto>>> GetRelationshipTypesAsync() => Get<RelationshipType, RelationshipTypeLookupResDto>();
    public Task<Response<List<CustomerTypeLookupResDto>>> GetCustomerTypesAsync() => Get<CustomerType, CustomerTypeLookupResDto>();
}
