/*
 * One address of a customer, tied by CustomerId with its navigation, typed by AddressType and
 * optionally flagged as primary.
 */
using PribeVik.Domain.Common;

namespace PribeVik.Domain.Crm;

public class CustomerAddress : TenantEntity
{
    public long CustomerId { get; set; }
    public Customer Customer { get; set; }
    public AddressType AddressType { get; set; }
    public string AddressLine { get; set; }
    public string City { get; set; }
    public string Country { get; set; }
    public string PostalCode { get; set; }
    public bool IsPrimary { get; set; }
}
