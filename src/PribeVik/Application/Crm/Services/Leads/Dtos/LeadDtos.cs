/*
 * Request and response shapes for leads, built on one shared field set with an optional upload on
 * requests and its URL on responses.
 */
using PribeVik.Common.Models;
using PribeVik.Domain.Crm;

namespace PribeVik.Application.Crm.Services.Leads.Dtos;

/// <summary>
/// Fields shared by the lead requests and responses.
/// </summary>
public class LeadFieldsDto
{
    public string FirstName { get; set; }
    public string LastName { get; set; }
    public string Email { get; set; }
    public string Phone { get; set; }
    public string Source { get; set; }
    public LeadStatus Status { get; set; }
    public string Notes { get; set; }
}

public class CreateLeadReqDto : LeadFieldsDto
{
    /// <summary>
    /// Optional; LeadService stores it in the leads folder and keeps the previous AttachmentUrl
    /// when none is sent.
    /// </summary>
    public IFormFile Attachment { get; set; }
}

public class UpdateLeadReqDto : CreateLeadReqDto;

public class CreateLeadResDto
{
    public long Id { get; set; }
}

public class GetLeadListResDto : LeadFieldsDto
{
    public long Id { get; set; }
    public string AttachmentUrl { get; set; }
    public DateTime CreatedAt { get; set; }
}

public class GetLeadResDto : GetLeadListResDto;

public class GetLeadListReqDto : PagedRequestDto
{
    /// <summary>
    /// Null means any status.
    /// </summary>
    public LeadStatus? Status { get; set; }
}
