/*
 * Tenant-scoped deal placed in a pipeline and one of its stages, with an amount and expected close
 * date; both keys are nullable, so it may link to a customer, a lead, both or neither.
 */
using PribeVik.Domain.Common;

namespace PribeVik.Domain.Crm;

public class Opportunity : TenantEntity
{
    public string Title { get; set; }
    public long? CustomerId { get; set; }
    public Customer Customer { get; set; }
    public long? LeadId { get; set; }
    public Lead Lead { get; set; }
    public long PipelineId { get; set; }
    public Pipeline Pipeline { get; set; }
    public long PipelineStageId { get; set; }
    public PipelineStage PipelineStage { get; set; }
    public decimal Amount { get; set; }
    public DateTime? ExpectedCloseDate { get; set; }
    public string Notes { get; set; }
}
