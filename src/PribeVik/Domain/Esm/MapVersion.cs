/*
 * One numbered version of a Map, pointing at its file by address, with notes and an IsCurrent
 * flag.
 */
using PribeVik.Domain.Common;

namespace PribeVik.Domain.Esm;

public class MapVersion : TenantEntity
{
    public long MapId { get; set; }
    public Map Map { get; set; }
    public int VersionNo { get; set; }
    public string FileUrl { get; set; }
    public string Notes { get; set; }
    public bool IsCurrent { get; set; }
}
