/*
 * One stage of a pipeline, placed by DisplayOrder and carrying a Probability value.
 */
using PribeVik.Domain.Common;

namespace PribeVik.Domain.Crm;

public class PipelineStage : TenantEntity
{
    public long PipelineId { get; set; }
    public Pipeline Pipeline { get; set; }
    public string Name { get; set; }
    public int DisplayOrder { get; set; }
    public decimal Probability { get; set; }
}
