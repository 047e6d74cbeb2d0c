using PribeVik.Domain.Common;

namespace PribeVik.Domain.Esm;

/// <summary>
/// The review fields that every plot file request shares.
/// </summary>
public abstract class PlotFileRequest : TenantEntity
{
    public RequestStatus Status { get; set; }
    public string Reason { get; set; }
    public string Remarks { get; set; }
    public long? ReviewedBy { get; set; }
    public DateTime? ReviewedAt { get; set; }
}
