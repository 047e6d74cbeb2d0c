/*
 * Request and response shapes for people related to a customer; responses reuse the request fields
 * and add Id, the customer's names and CreatedAt.
 */
using PribeVik.Common.Models;
using PribeVik.Domain.Crm;

namespace PribeVik.Application.Crm.Services.Customers.Dtos;

public class CreateCustomerRelationshipReqDto
{
    public long CustomerId { get; set; }
    public RelationshipType RelationshipType { get; set; }
    public string Name { get; set; }
    public string CNIC { get; set; }
    public string Phone { get; set; }
}

/// <summary>
/// Same fields as create; the id to update is passed separately.
/// </summary>
public class UpdateCustomerRelationshipReqDto : CreateCustomerRelationshipReqDto;

public class CreateCustomerRelationshipResDto
{
    public long Id { get; set; }
}

public class GetCustomerRelationshipListResDto : CreateCustomerRelationshipReqDto
{
    public long Id { get; set; }
    public string CustomerFirstName { get; set; }
    public string CustomerLastName { get; set; }
    public DateTime CreatedAt { get; set; }
}

public class GetCustomerRelationshipResDto : GetCustomerRelationshipListResDto;

public class GetCustomerRelationshipListReqDto : PagedRequestDto
{
    /// <summary>
    /// Null lists relationships of all customers.
    /// </summary>
    public long? CustomerId { get; set; }
}
