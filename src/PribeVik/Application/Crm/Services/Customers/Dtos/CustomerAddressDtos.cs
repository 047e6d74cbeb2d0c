/*
 * Request and response shapes for customer addresses; responses reuse the request fields and add
 * Id, the customer's names and CreatedAt.
 */
using PribeVik.Common.Models;
using PribeVik.Domain.Crm;

namespace PribeVik.Application.Crm.Services.Customers.Dtos;

public class CreateCustomerAddressReqDto
{
    public long CustomerId { get; set; }
    public AddressType AddressType { get; set; }
    public string AddressLine { get; set; }
    public string City { get; set; }
    public string Country { get; set; }
    public string PostalCode { get; set; }
    /// <summary>
    /// When true, saving clears IsPrimary on the customer's other addresses of the same type.
    /// </summary>
    public bool IsPrimary { get; set; }
}

/// <summary>
/// Same fields as create; the id to update is passed separately to UpdateAsync.
/// </summary>
public class UpdateCustomerAddressReqDto : CreateCustomerAddressReqDto;

public class CreateCustomerAddressResDto
{
    public long Id { get; set; }
}

public class GetCustomerAddressListResDto : CreateCustomerAddressReqDto
{
    public long Id { get; set; }
    public string CustomerFirstName { get; set; }
    public string CustomerLastName { get; set; }
    public DateTime CreatedAt { get; set; }
}

public class GetCustomerAddressResDto : GetCustomerAddressListResDto;

public class GetCustomerAddressListReqDto : PagedRequestDto
{
    /// <summary>
    /// Null lists addresses of all customers.
    /// </summary>
    public long? CustomerId { get; set; }
}
