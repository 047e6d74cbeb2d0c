/*
 * Generic workflow shared by the plot-file request kinds: create with the kind's checks, read,
 * list filtered by status, and review. Approval and rejection both go through ReviewAsync. It acts
 * only on a request that is still Pending, runs a step that may return an error text, then stamps
 * status, remarks, reviewer and time and saves once. Throughout this flow, a null string from a
 * check or step means success and any other string is the error shown to the caller.
 */
using System.Linq.Expressions;
using Mapster;
using Microsoft.EntityFrameworkCore;
using PribeVik.Application.Common.Services;
using PribeVik.Application.Iam.Interfaces;
using PribeVik.Common.Models;
using PribeVik.Common.Models.Responses;
using PribeVik.Domain.Esm;
using PribeVik.Infrastructure.Persistence;

namespace PribeVik.Application.Esm.Services.PlotFileRequests;

public class PlotFileRequestApproveDto { public string Remarks { get; set; } }
public class PlotFileRequestRejectDto { public string Reason { get; set; } }
public class PlotFileRequestListReqDto : PagedRequestDto { public RequestStatus? Status { get; set; } }

public class PlotFileRequestResDto
{
    public long Id { get; set; }
    public RequestStatus Status { get; set; }
    public string Reason { get; set; }
    public string Remarks { get; set; }
    public long? ReviewedBy { get; set; }
    public DateTime? ReviewedAt { get; set; }
    public DateTime CreatedAt { get; set; }
}

public interface IPlotFileRequestService<TCreate, TCreateRes, TGet, TList>
{
    Task<Response<TCreateRes>> CreateAsync(TCreate request);
    Task<Response<TGet>> GetByIdAsync(long id);
    Task<Response<ResponseListDto<TList>>> GetListAsync(PlotFileRequestListReqDto request);
    Task<Response<bool>> ApproveAsync(long id, PlotFileRequestApproveDto request);
    Task<Response<bool>> RejectAsync(long id, PlotFileRequestRejectDto request);
}

/// <summary>
/// Create, get, list, approve and reject of one request kind. A kind supplies its rules for creation
/// (checked again on approval) and the change its approval makes. The reviewer's words go to Remarks
/// (the approval's remarks or the rejection's reason), so the requester's Reason stays.
/// </summary>
public abstract class PlotFileRequestService<TRequest, TCreate, TCreateRes, TGet, TList>(ApplicationDbContext db, ICurrentUserService user, string name)
    : CrudService<TRequest>(db, name), IPlotFileRequestService<TCreate, TCreateRes, TGet, TList> where TRequest : PlotFileRequest
{
    /// <summary>
    /// Holds the kind's display name, which is used to build the review messages.
    /// </summary>
    private readonly string kind = name;

    protected abstract Task<string> Validate(TRequest request);
    protected abstract Task<string> Apply(TRequest request);

    /// <summary>
    /// Registers a Mapster rule for both the list and the detail DTO, so a DTO member with no
    /// same-named source (such as BookingNo) is filled from the given expression. Derived services
    /// call this from their static constructors, so the rules are registered once per request type,
    /// before the first instance exists.
    /// </summary>
    protected static void MapName(string member, Expression<Func<TRequest, string>> source)
    {
        TypeAdapterConfig<TRequest, TList>.ForType().Map(member, source);
        TypeAdapterConfig<TRequest, TGet>.ForType().Map(member, source);
    }

    /// <summary>
    /// Loads the booking with its vouchers and plot file, which the kinds' checks and changes both
    /// read. It returns null when no booking has that id. Apply implementations edit this entity
    /// and return, leaving the save to ReviewAsync.
    /// </summary>
    protected Task<Booking> FindBookingAsync(long id) =>
        Db.Bookings.Include(b => b.Vouchers).Include(b => b.PlotFile).FirstOrDefaultAsync(b => b.Id == id);

    /// <summary>
    /// Vouchers that still owe money: Pending or PartiallyPaid. Vouchers in any other status are
    /// left out.
    /// </summary>
    protected static IEnumerable<Voucher> Unpaid(Booking booking) =>
        booking.Vouchers.Where(v => v.Status is VoucherStatus.Pending or VoucherStatus.PartiallyPaid);

    public Task<Response<TCreateRes>> CreateAsync(TCreate request) => CreateAsync<TCreateRes>(request, Validate);

    public Task<Response<TGet>> GetByIdAsync(long id) => GetByIdAsync<TGet>(id);

    public Task<Response<ResponseListDto<TList>>> GetListAsync(PlotFileRequestListReqDto request) =>
        GetListAsync<TList>(Set.Where(r => request.Status == null || r.Status == request.Status), request);

    public Task<Response<bool>> ApproveAsync(long id, PlotFileRequestApproveDto request) =>
        ReviewAsync(id, RequestStatus.Approved, request.Remarks, async r => await Validate(r) ?? await Apply(r));

    public Task<Response<bool>> RejectAsync(long id, PlotFileRequestRejectDto request) =>
        string.IsNullOrWhiteSpace(request.Reason)
            ? Task.FromResult(Response<bool>.Failure("Reason is required"))
            : ReviewAsync(id, RequestStatus.Rejected, request.Reason, _ => Task.FromResult<string>(null));

    private async Task<Response<bool>> ReviewAsync(long id, RequestStatus status, string remarks, Func<TRequest, Task<string>> apply)
    {
        var request = await Set.FirstOrDefaultAsync(r => r.Id == id);
        if (request == null) return Response<bool>.Failure(NotFound);
        // Only Pending requests can be reviewed, so each request is approved or rejected at most
        // once. For example, a second approval gets "Refund request is already approved".
        if (request.Status != RequestStatus.Pending) return Response<bool>.Failure($"{kind} is already {request.Status.ToString().ToLower()}");
        var error = await apply(request);
        // When the step returns an error, nothing is saved and the request stays Pending.
        if (error != null) return Response<bool>.Failure(error);
        (request.Status, request.Remarks, request.ReviewedBy, request.ReviewedAt) = (status, remarks, user.UserId, DateTime.UtcNow);
        // This single save writes both the review stamp and any booking, voucher or plot file
        // changes that Apply made.
        await Db.SaveChangesAsync();
        return Response<bool>.Success(true, $"{kind} {status.ToString().ToLower()} successfully");
    }
}
