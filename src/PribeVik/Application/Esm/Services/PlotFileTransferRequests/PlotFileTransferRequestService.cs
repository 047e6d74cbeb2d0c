/*
 * Adds transfer requests to the generic request flow. A booking may move from its current customer
 * to another existing customer, and approval reassigns both the booking and its plot file. The
 * same checks run at creation and again at approval, so ownership is checked against the booking
 * as it stands when the request is reviewed.
 */
using Microsoft.EntityFrameworkCore;
using PribeVik.Application.Esm.Interfaces;
using PribeVik.Application.Esm.Services.PlotFileRequests;
using PribeVik.Application.Esm.Services.PlotFileTransferRequests.Dtos;
using PribeVik.Application.Iam.Interfaces;
using PribeVik.Domain.Esm;
using PribeVik.Infrastructure.Persistence;

namespace PribeVik.Application.Esm.Services.PlotFileTransferRequests;

public class PlotFileTransferRequestService(ApplicationDbContext db, ICurrentUserService user)
    : PlotFileRequestService<PlotFileTransferRequest, CreatePlotFileTransferRequestReqDto, CreatePlotFileTransferRequestResDto, GetPlotFileTransferRequestResDto, GetPlotFileTransferRequestListResDto>(db, user, "Transfer request"),
      IPlotFileTransferRequestService
{
    static PlotFileTransferRequestService()
    {
        MapName("BookingNo", r => r.Booking.BookingNo);
        // Each name is built as the first name, a space, then the last name.
        MapName("FromCustomerName", r => r.FromCustomer.FirstName + " " + r.FromCustomer.LastName);
        MapName("ToCustomerName", r => r.ToCustomer.FirstName + " " + r.ToCustomer.LastName);
    }

    protected override async Task<string> Validate(PlotFileTransferRequest request)
    {
        var booking = await FindBookingAsync(request.BookingId);
        if (booking == null) return "Booking not found";
        if (booking.Status != BookingStatus.Active) return "Booking is not active";
        // Because this runs again at approval, consider two pending transfers of one booking, both
        // from customer 7. Once the first is approved, the booking belongs to someone else, and
        // the second is refused here.
        if (booking.CustomerId != request.FromCustomerId) return "From customer does not own the booking";
        if (request.ToCustomerId == request.FromCustomerId) return "To customer must be another customer";
        // The target customer must exist. Only its presence is checked, and nothing else about it.
        return await Db.Customers.AnyAsync(c => c.Id == request.ToCustomerId) ? null : "To customer not found";
    }

    protected override async Task<string> Apply(PlotFileTransferRequest request)
    {
        var booking = await FindBookingAsync(request.BookingId);
        // The booking and its plot file both move to the new owner. The booking's status and its
        // vouchers are left as they are.
        booking.CustomerId = request.ToCustomerId;
        booking.PlotFile.CustomerId = request.ToCustomerId;
        return null;
    }
}
