/*
 * Contracts for the records held under a customer (addresses, contacts, relationships) and for the
 * CRM lookup lists, each result wrapped in a Response.
 */
using PribeVik.Application.Crm.Services.Customers.Dtos;
using PribeVik.Common.Models.Responses;

namespace PribeVik.Application.Crm.Interfaces;

/// <summary>
/// Implemented by CustomerAddressService, where create and update clear the primary flag on the
/// customer's other addresses of the same type.
/// </summary>
public interface ICustomerAddressService
{
    Task<Response<CreateCustomerAddressResDto>> CreateCustomerAddressAsync(CreateCustomerAddressReqDto request);
    Task<Response<GetCustomerAddressResDto>> GetCustomerAddressByIdAsync(long id);
    Task<Response<ResponseListDto<GetCustomerAddressListResDto>>> GetCustomerAddressesAsync(GetCustomerAddressListReqDto request);
    Task<Response<bool>> UpdateCustomerAddressAsync(long id, UpdateCustomerAddressReqDto request);
    Task<Response<bool>> DeleteCustomerAddressAsync(long id);
}

/// <summary>
/// Implemented by CustomerContactService, which keeps one primary contact per customer and contact
/// type.
/// </summary>
public interface ICustomerContactService
{
    Task<Response<CreateCustomerContactResDto>> CreateCustomerContactAsync(CreateCustomerContactReqDto request);
    Task<Response<GetCustomerContactResDto>> GetCustomerContactByIdAsync(long id);
    Task<Response<ResponseListDto<GetCustomerContactListResDto>>> GetCustomerContactsAsync(GetCustomerContactListReqDto request);
    Task<Response<bool>> UpdateCustomerContactAsync(long id, UpdateCustomerContactReqDto request);
    Task<Response<bool>> DeleteCustomerContactAsync(long id);
}

/// <summary>
/// Implemented by CustomerRelationshipService; create and update only check that the customer
/// exists.
/// </summary>
public interface ICustomerRelationshipService
{
    Task<Response<CreateCustomerRelationshipResDto>> CreateCustomerRelationshipAsync(CreateCustomerRelationshipReqDto request);
    Task<Response<GetCustomerRelationshipResDto>> GetCustomerRelationshipByIdAsync(long id);
    Task<Response<ResponseListDto<GetCustomerRelationshipListResDto>>> GetCustomerRelationshipsAsync(GetCustomerRelationshipListReqDto request);
    Task<Response<bool>> UpdateCustomerRelationshipAsync(long id, UpdateCustomerRelationshipReqDto request);
    Task<Response<bool>> DeleteCustomerRelationshipAsync(long id);
}

/// <summary>
/// Implemented by CrmLookupService, which builds each list from an enum without reading the
/// database.
/// </summary>
public interface ICrmLookupService
{
    Task<Response<List<ContactTypeLookupResDto>>> GetContactTypesAsync();
    Task<Response<List<AddressTypeLookupResDto>>> GetAddressTypesAsync();
    Task<Response<List<RelationshipTypeLookupResDto>>> GetRelationshipTypesAsync();
    Task<Response<List<CustomerTypeLookupResDto>>> GetCustomerTypesAsync();
}
