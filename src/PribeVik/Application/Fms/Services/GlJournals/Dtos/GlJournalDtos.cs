/*
 * Shapes for GL journals and their lines. A create or update request carries the header fields and
 * the full list of lines. Responses add the generated JournalNo and the period the date fell in,
 * and each line gains its account's code and name.
 */
using PribeVik.Common.Models;
using PribeVik.Domain.Fms;

namespace PribeVik.Application.Fms.Services.GlJournals.Dtos;

public class CreateGlJournalLineReqDto
{
    public long GlAccountId { get; set; }
    /// <summary>
    /// On each line exactly one of Debit and Credit must be above zero; GlJournalService.Apply
    /// checks this.
    /// </summary>
    public decimal Debit { get; set; }
    public decimal Credit { get; set; }
    public string Description { get; set; }
}

public class CreateGlJournalReqDto
{
    public DateTime JournalDate { get; set; }
    public string Description { get; set; }
    public GlJournalSourceType SourceType { get; set; }
    public GlJournalStatus Status { get; set; }
    /// <summary>
    /// Defaults to an empty list, and Apply still treats a null list as empty.
    /// </summary>
    public List<CreateGlJournalLineReqDto> Lines { get; set; } = new();
}

public class UpdateGlJournalReqDto : CreateGlJournalReqDto;

public class CreateGlJournalResDto
{
    public long Id { get; set; }
    public string JournalNo { get; set; }
}

public class GetGlJournalListResDto
{
    public long Id { get; set; }
    public string JournalNo { get; set; }
    public DateTime JournalDate { get; set; }
    public long GlPeriodId { get; set; }
    public string GlPeriodName { get; set; }
    public string Description { get; set; }
    public GlJournalSourceType SourceType { get; set; }
    public GlJournalStatus Status { get; set; }
    /// <summary>
    /// Not stored: GlJournalService fills it as the sum of the journal's line debits.
    /// </summary>
    public decimal TotalDebit { get; set; }
    public DateTime CreatedAt { get; set; }
}

public class GetGlJournalLineResDto : CreateGlJournalLineReqDto
{
    public long Id { get; set; }
    public string GlAccountCode { get; set; }
    public string GlAccountName { get; set; }
}

public class GetGlJournalResDto : GetGlJournalListResDto
{
    public List<GetGlJournalLineResDto> Lines { get; set; }
}

public class GetGlJournalListReqDto : PagedRequestDto;
