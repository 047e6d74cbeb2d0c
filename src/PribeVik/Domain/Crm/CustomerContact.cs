/*
 * One contact entry for a customer; Value holds the number or address for the given ContactType.
 */
using PribeVik.Domain.Common;

namespace PribeVik.Domain.Crm;

public class CustomerContact : TenantEntity
{
    public long CustomerId { get; set; }
    public Customer Customer { get; set; }
    public ContactType ContactType { get; set; }
    public string Value { get; set; }
    public bool IsPrimary { get; set; }
}
