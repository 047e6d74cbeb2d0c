/*
 * Reviewable request to set a discount amount on an existing Booking.
 */
using PribeVik.Domain.Common;

namespace PribeVik.Domain.Esm;

public class PlotFileDiscountRequest : PlotFileRequest
{
    public long BookingId { get; set; }
    public Booking Booking { get; set; }
    public decimal DiscountAmount { get; set; }
}
