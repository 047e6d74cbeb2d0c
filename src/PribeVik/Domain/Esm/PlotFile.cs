/*
 * Tenant-scoped plot file that locates a plot by block, optional street and plot number, with its
 * size, use type, feature list, status and optional customer and dealer.
 */
using PribeVik.Domain.Common;
using PribeVik.Domain.Crm;

namespace PribeVik.Domain.Esm;

public class PlotFile : TenantEntity
{
    public string FileNo { get; set; }
    public long BlockId { get; set; }
    public Block Block { get; set; }
    public long? BlockStreetId { get; set; }
    public BlockStreet BlockStreet { get; set; }
    public string PlotNo { get; set; }
    public long PlotSizeId { get; set; }
    public PlotSize PlotSize { get; set; }
    public PlotUseType PlotUseType { get; set; }
    /// <summary>
    /// Starts empty; as a list rather than an enum property, it falls outside
    /// ApplicationDbContext's enum-to-string conversion.
    /// </summary>
    public List<FeatureType> Features { get; set; } = new();
    public PlotFileStatus Status { get; set; }
    public long? CustomerId { get; set; }
    public Customer Customer { get; set; }
    public long? DealerId { get; set; }
    public Dealer Dealer { get; set; }
}
