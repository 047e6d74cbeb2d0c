/*
 * Tenant-scoped link that assigns a plot file to a user from a given time, with notes and an
 * IsActive flag.
 */
using PribeVik.Domain.Common;
using PribeVik.Domain.Iam;

namespace PribeVik.Domain.Esm;

public class PlotFileUserAllocation : TenantEntity
{
    public long PlotFileId { get; set; }
    public PlotFile PlotFile { get; set; }
    public long UserId { get; set; }
    public User User { get; set; }
    public DateTime AllocatedAt { get; set; }
    public string Notes { get; set; }
    public bool IsActive { get; set; }
}
