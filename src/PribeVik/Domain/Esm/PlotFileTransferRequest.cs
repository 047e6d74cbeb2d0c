/*
 * Reviewable request to move a Booking from one customer to another for a fee;
 * ApplicationDbContext maps the two customer links explicitly.
 */
using PribeVik.Domain.Common;
using PribeVik.Domain.Crm;

namespace PribeVik.Domain.Esm;

public class PlotFileTransferRequest : PlotFileRequest
{
    public long BookingId { get; set; }
    public Booking Booking { get; set; }
    public long FromCustomerId { get; set; }
    public Customer FromCustomer { get; set; }
    public long ToCustomerId { get; set; }
    public Customer ToCustomer { get; set; }
    public decimal TransferFee { get; set; }
}
