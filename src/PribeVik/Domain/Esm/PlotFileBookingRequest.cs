/*
 * Reviewable request to book a plot file for a customer under a payment plan, carrying the booking
 * date, discount, notes, an optional dealer and an optional BookingId.
 */
using PribeVik.Domain.Common;
using PribeVik.Domain.Crm;

namespace PribeVik.Domain.Esm;

public class PlotFileBookingRequest : PlotFileRequest
{
    public long PlotFileId { get; set; }
    public PlotFile PlotFile { get; set; }
    public long CustomerId { get; set; }
    public Customer Customer { get; set; }
    public long PaymentPlanConfigId { get; set; }
    public long? DealerId { get; set; }
    public DateTime BookingDate { get; set; }
    public decimal DiscountAmount { get; set; }
    public string Notes { get; set; }
    public long? BookingId { get; set; }
}
