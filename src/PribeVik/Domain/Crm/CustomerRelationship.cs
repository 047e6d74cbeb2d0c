/*
 * A person related to a customer, such as a family member or nominee, with their own name and
 * contact details.
 */
using PribeVik.Domain.Common;

namespace PribeVik.Domain.Crm;

public class CustomerRelationship : TenantEntity
{
    public long CustomerId { get; set; }
    public Customer Customer { get; set; }
    public RelationshipType RelationshipType { get; set; }
    public string Name { get; set; }
    public string CNIC { get; set; }
    public string Phone { get; set; }
}
