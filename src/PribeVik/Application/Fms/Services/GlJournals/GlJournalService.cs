/*
 * Journal entry service on CrudService. Create and update both run Apply, which checks the lines
 * and the date against open periods and then overwrites the journal's header and lines, so an
 * update replaces every line. Only draft journals may be updated or deleted. Reads add TotalDebit,
 * which is computed from the lines and not kept on the journal.
 */
using Mapster;
using Microsoft.EntityFrameworkCore;
using PribeVik.Application.Common.Services;
using PribeVik.Application.Fms.Interfaces;
using PribeVik.Application.Fms.Services.GlJournals.Dtos;
using PribeVik.Common.Models.Responses;
using PribeVik.Domain.Fms;
using PribeVik.Infrastructure.Persistence;

namespace PribeVik.Application.Fms.Services.GlJournals;

public class GlJournalService(ApplicationDbContext db) : CrudService<GlJournal>(db, "GL journal"), IGlJournalService
{
    private const string NotDraft = "Only a draft journal can be changed";

    // Checks the lines and the period, then puts the request's values and lines on the journal.
    private async Task<string> Apply(GlJournal j, CreateGlJournalReqDto r)
    {
        var lines = r.Lines ?? new();
        var date = r.JournalDate.Date;
        // Distinct account ids, so an account used on several lines is counted only once in the
        // existence check at the end.
        var ids = lines.Select(l => l.GlAccountId).Distinct().ToList();
        // Finds the first Open period whose inclusive range holds the date. It is queried even
        // when a line check later fails first.
        var period = await Db.GlPeriods.FirstOrDefaultAsync(p => p.Status == GlPeriodStatus.Open && p.StartDate <= date && p.EndDate >= date);
        // The checks run in order and the first failure wins. Example: lines with 100 debit and 0
        // credit, and 0 debit and 100 credit, pass. A line with 100/50 or 0/0 fails, because
        // (Debit > 0) == (Credit > 0) is true when both or neither are positive. The last check
        // counts how many requested ids exist, and a count below ids.Count means one is missing.
        var error = lines.Count < 2 ? "A journal needs at least two lines"
            : lines.Any(l => l.Debit > 0 == l.Credit > 0) ? "Each line needs exactly one of debit or credit above zero"
            : lines.Sum(l => l.Debit) != lines.Sum(l => l.Credit) ? "Total debit must equal total credit"
            : period == null ? "Journal date is not in an open period"
            : await Db.GlAccounts.CountAsync(a => ids.Contains(a.Id)) < ids.Count ? "GL account not found" : null;
        if (error != null) return error;
        // Deletes the journal's current lines before Adapt writes the request onto it, so an
        // update replaces lines and does not add to them.
        Db.GlJournalLines.RemoveRange(j.Lines);
        r.Adapt(j);
        // The request has no period field; the period always comes from the journal date.
        j.GlPeriodId = period.Id;
        return null;
    }

    public async Task<Response<CreateGlJournalResDto>> CreateAsync(CreateGlJournalReqDto request)
    {
        // The number is drawn before Apply runs, so a rejected request still calls
        // NextNumberAsync.
        var journal = new GlJournal { JournalNo = await NextNumberAsync("JV") };
        var error = await Apply(journal, request);
        return error != null ? Response<CreateGlJournalResDto>.Failure(error) : await base.CreateAsync<CreateGlJournalResDto>(journal);
    }

    public async Task<Response<GetGlJournalResDto>> GetByIdAsync(long id)
    {
        var res = await base.GetByIdAsync<GetGlJournalResDto>(id);
        // TotalDebit is left unset by the mapping, so it is summed here from the detail lines.
        if (res.IsSuccess) res.Result.TotalDebit = res.Result.Lines.Sum(l => l.Debit);
        return res;
    }

    public async Task<Response<ResponseListDto<GetGlJournalListResDto>>> GetListAsync(GetGlJournalListReqDto request)
    {
        var res = await base.GetListAsync<GetGlJournalListResDto>(string.IsNullOrEmpty(request.Keyword) ? Set : Set.Where(x =>
            x.JournalNo.Contains(request.Keyword) || x.Description.Contains(request.Keyword)), request);
        // One query loads the debit amounts for every journal on the page, and then each item sums
        // its own. A journal with no lines gets 0.
        var ids = res.Result.Items.Select(i => i.Id).ToList();
        var lines = await Db.GlJournalLines.Where(l => ids.Contains(l.GlJournalId)).Select(l => new { l.GlJournalId, l.Debit }).ToListAsync();
        res.Result.Items.ForEach(i => i.TotalDebit = lines.Where(l => l.GlJournalId == i.Id).Sum(l => l.Debit));
        return res;
    }

    public async Task<Response<bool>> UpdateAsync(long id, UpdateGlJournalReqDto request)
    {
        var journal = await Set.Include(x => x.Lines).FirstOrDefaultAsync(x => x.Id == id);
        // A missing journal gives NotFound and a non-draft one gives NotDraft. Apply runs only for
        // an existing draft.
        var error = journal == null ? NotFound : journal.Status != GlJournalStatus.Draft ? NotDraft : await Apply(journal, request);
        // When no check failed, SaveAsync's result becomes the error, so a failed save is also
        // returned as a failure.
        if ((error ??= await SaveAsync()) != null) return Response<bool>.Failure(error);
        return Response<bool>.Success(true, "GL journal updated successfully");
    }

    /// <summary>
    /// The callback refuses any journal that is not a draft. Otherwise it queues the journal's
    /// lines for removal together with the journal.
    /// </summary>
    public Task<Response<bool>> DeleteAsync(long id) => base.DeleteAsync(id, async j =>
    {
        if (j.Status != GlJournalStatus.Draft) return NotDraft;
        Db.GlJournalLines.RemoveRange(await Db.GlJournalLines.Where(l => l.GlJournalId == j.Id).ToListAsync());
        return null;
    });
}
