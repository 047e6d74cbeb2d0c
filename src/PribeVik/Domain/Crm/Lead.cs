/*
 * Tenant-scoped prospect with contact details, source, a LeadStatus, notes and an attachment URL.
 */
using PribeVik.Domain.Common;

namespace PribeVik.Domain.Crm;

public class Lead : TenantEntity
{
    public string FirstName { get; set; }
    public string LastName { get; set; }
    public string Email { get; set; }
    public string Phone { get; set; }
    public string Source { get; set; }
    public LeadStatus Status { get; set; }
    public string Notes { get; set; }
    public string AttachmentUrl { get; set; }
}
