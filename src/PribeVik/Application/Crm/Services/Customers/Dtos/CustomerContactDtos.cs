/*
 * Request and response shapes for customer contacts; responses reuse the request fields and add
 * Id, the customer's names and CreatedAt.
 */
using PribeVik.Common.Models;
using PribeVik.Domain.Crm;

namespace PribeVik.Application.Crm.Services.Customers.Dtos;

public class CreateCustomerContactReqDto
{
    public long CustomerId { get; set; }
    public ContactType ContactType { get; set; }
    public string Value { get; set; }
    /// <summary>
    /// When true, saving clears IsPrimary on the customer's other contacts of the same type.
    /// </summary>
    public bool IsPrimary { get; set; }
}

public class UpdateCustomerContactReqDto : CreateCustomerContactReqDto;

public class CreateCustomerContactResDto
{
    public long Id { get; set; }
}

public class GetCustomerContactListResDto : CreateCustomerContactReqDto
{
    public long Id { get; set; }
    public string CustomerFirstName { get; set; }
    public string CustomerLastName { get; set; }
    public DateTime CreatedAt { get; set; }
}

public class GetCustomerContactResDto : GetCustomerContactListResDto;

public class GetCustomerContactListReqDto : PagedRequestDto
{
    /// <summary>
    /// Null lists contacts of all customers.
    /// </summary>
    public long? CustomerId { get; set; }
}
