/*
 * Named pipeline holding its stages; Stages starts as an empty list.
 */
using PribeVik.Domain.Common;

namespace PribeVik.Domain.Crm;

public class Pipeline : TenantEntity
{
    public string Name { get; set; }
    public string Description { get; set; }
    public ICollection<PipelineStage> Stages { get; set; } = new List<PipelineStage>();
}
