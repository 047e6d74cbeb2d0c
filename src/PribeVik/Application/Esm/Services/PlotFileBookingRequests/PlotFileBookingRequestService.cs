/*
 * Booking requests on the generic PlotFileRequestService, where Apply creates a real booking
 * through IBookingService. This class supplies two display-name mappings, a check on the plot file
 * and the customer, and the step that turns a stored request into a booking.
 */
using Mapster;
using Microsoft.EntityFrameworkCore;
using PribeVik.Application.Esm.Interfaces;
using PribeVik.Application.Esm.Services.Bookings.Dtos;
using PribeVik.Application.Esm.Services.PlotFileBookingRequests.Dtos;
using PribeVik.Application.Esm.Services.PlotFileRequests;
using PribeVik.Application.Iam.Interfaces;
using PribeVik.Domain.Esm;
using PribeVik.Infrastructure.Persistence;

namespace PribeVik.Application.Esm.Services.PlotFileBookingRequests;

public class PlotFileBookingRequestService(ApplicationDbContext db, ICurrentUserService user, IBookingService bookings)
    : PlotFileRequestService<PlotFileBookingRequest, CreateBookingReqDto, CreatePlotFileBookingRequestResDto, GetPlotFileBookingRequestResDto, GetPlotFileBookingRequestListResDto>(db, user, "Booking request"),
      IPlotFileBookingRequestService
{
    /// <summary>
    /// A static constructor runs once per closed type, before the type is first used, so the FileNo
    /// and CustomerName rules are registered with MapName only once.
    /// </summary>
    static PlotFileBookingRequestService()
    {
        MapName("FileNo", r => r.PlotFile.FileNo);
        MapName("CustomerName", r => r.Customer.FirstName + " " + r.Customer.LastName);
    }

    protected override async Task<string> Validate(PlotFileBookingRequest request)
    {
        var file = await Db.PlotFiles.FirstOrDefaultAsync(p => p.Id == request.PlotFileId);
        if (file == null) return "Plot file not found";
        // Only Available or Reserved files can be booked; any other status, such as Booked, is
        // refused.
        if (file.Status is not (PlotFileStatus.Available or PlotFileStatus.Reserved)) return "Plot file is not available for booking";
        return await Db.Customers.AnyAsync(c => c.Id == request.CustomerId) ? null : "Customer not found";
    }

    protected override async Task<string> Apply(PlotFileBookingRequest request)
    {
        var booking = await bookings.CreateBookingAsync(request.Adapt<CreateBookingReqDto>());
        // If creating the booking fails, its message is returned and BookingId stays unset.
        if (!booking.IsSuccess) return booking.Message;
        request.BookingId = booking.Result.Id;
        return null;
    }
}
