/*
 * Merge requests on the generic PlotFileRequestService that fold several booked plot files of one
 * customer into the first one listed. Validate requires at least two distinct files, all booked by
 * that customer. Apply marks the other files, and their active bookings, as Merged.
 */
using Microsoft.EntityFrameworkCore;
using PribeVik.Application.Esm.Interfaces;
using PribeVik.Application.Esm.Services.PlotFileMergeRequests.Dtos;
using PribeVik.Application.Esm.Services.PlotFileRequests;
using PribeVik.Application.Iam.Interfaces;
using PribeVik.Domain.Esm;
using PribeVik.Infrastructure.Persistence;

namespace PribeVik.Application.Esm.Services.PlotFileMergeRequests;

public class PlotFileMergeRequestService(ApplicationDbContext db, ICurrentUserService user)
    : PlotFileRequestService<PlotFileMergeRequest, CreatePlotFileMergeRequestReqDto, CreatePlotFileMergeRequestResDto, GetPlotFileMergeRequestResDto, GetPlotFileMergeRequestListResDto>(db, user, "Merge request"),
      IPlotFileMergeRequestService
{
    static PlotFileMergeRequestService() => MapName("CustomerName", r => r.Customer.FirstName + " " + r.Customer.LastName);

    protected override async Task<string> Validate(PlotFileMergeRequest request)
    {
        var ids = request.PlotFileIds.Distinct().ToList();
        if (ids.Count < 2) return "At least two plot files are required";
        // Comparing the number of matching rows with the distinct count catches any file that is
        // missing, not Booked, or held by another customer. For example, ids 5, 5, 7 need both 5
        // and 7 to match.
        var booked = await Db.PlotFiles.CountAsync(p => ids.Contains(p.Id) && p.Status == PlotFileStatus.Booked && p.CustomerId == request.CustomerId);
        return booked == ids.Count ? null : "All plot files must be booked by the customer";
    }

    protected override async Task<string> Apply(PlotFileMergeRequest request)
    {
        // Distinct is applied again so the order matches Validate: for ids 7, 5, 7, 9, file 7 is
        // kept and files 5 and 9 are merged. The kept file and its booking are left unchanged
        // here.
        var others = request.PlotFileIds.Distinct().Skip(1).ToList();
        foreach (var file in await Db.PlotFiles.Where(p => others.Contains(p.Id)).ToListAsync()) file.Status = PlotFileStatus.Merged;
        foreach (var booking in await Db.Bookings.Where(b => others.Contains(b.PlotFileId) && b.Status == BookingStatus.Active).ToListAsync())
            booking.Status = BookingStatus.Merged;
        return null;
    }
}
