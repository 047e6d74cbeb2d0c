/*
 * Request and response shapes for opportunities; responses add Id, the names of the linked
 * customer, lead, pipeline and stage, and CreatedAt.
 */
using PribeVik.Common.Models;

namespace PribeVik.Application.Crm.Services.Opportunities.Dtos;

public class CreateOpportunityReqDto
{
    public string Title { get; set; }
    /// <summary>
    /// Both nullable, so an opportunity may point at a customer, a lead, or neither.
    /// </summary>
    public long? CustomerId { get; set; }
    public long? LeadId { get; set; }
    /// <summary>
    /// Plain longs, unlike CustomerId and LeadId, so a value is always sent.
    /// </summary>
    public long PipelineId { get; set; }
    public long PipelineStageId { get; set; }
    public decimal Amount { get; set; }
    public DateTime? ExpectedCloseDate { get; set; }
    public string Notes { get; set; }
}

public class UpdateOpportunityReqDto : CreateOpportunityReqDto;

public class CreateOpportunityResDto
{
    public long Id { get; set; }
}

public class GetOpportunityListResDto : CreateOpportunityReqDto
{
    public long Id { get; set; }
    public string CustomerFirstName { get; set; }
    public string CustomerLastName { get; set; }
    public string LeadFirstName { get; set; }
    public string LeadLastName { get; set; }
    public string PipelineName { get; set; }
    public string PipelineStageName { get; set; }
    public DateTime CreatedAt { get; set; }
}

public class GetOpportunityResDto : GetOpportunityListResDto;

/// <summary>
/// Paging and keyword only, with no extra filters.
/// </summary>
public class GetOpportunityListReqDto : PagedRequestDto;

public class MoveOpportunityStageReqDto
{
    /// <summary>
    /// The only field a stage move sends.
    /// </summary>
    public long PipelineStageId { get; set; }
}
