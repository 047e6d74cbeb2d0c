/*
 * Tenant-scoped customer record with name parts, contact fields, type, optional birth date and
 * active flag; addresses, contacts and relationships point back to it by CustomerId.
 */
using PribeVik.Domain.Common;

namespace PribeVik.Domain.Crm;

public class Customer : TenantEntity
{
    public string FirstName { get; set; }
    public string MiddleName { get; set; }
    public string LastName { get; set; }
    public string CNIC { get; set; }
    public string Email { get; set; }
    public string Phone { get; set; }
    public CustomerType CustomerType { get; set; }
    public DateTime? DateOfBirth { get; set; }
    public string ProfileImageUrl { get; set; }
    public bool IsActive { get; set; }
}
