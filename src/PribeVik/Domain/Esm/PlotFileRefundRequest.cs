/*
 * Reviewable request for a refund of a given amount on a Booking.
 */
using PribeVik.Domain.Common;

namespace PribeVik.Domain.Esm;

public class PlotFileRefundRequest : PlotFileRequest
{
    public long BookingId { get; set; }
    public Booking Booking { get; set; }
    public decimal RefundAmount { get; set; }
}
