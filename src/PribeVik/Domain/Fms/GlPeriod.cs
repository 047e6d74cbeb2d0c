/*
 * Tenant-scoped named period between a start and an end date, either open or closed.
 */
using PribeVik.Domain.Common;

namespace PribeVik.Domain.Fms;

public class GlPeriod : TenantEntity
{
    public string Name { get; set; }
    public DateTime StartDate { get; set; }
    public DateTime EndDate { get; set; }
    public GlPeriodStatus Status { get; set; }
}
