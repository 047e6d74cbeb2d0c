/*
 * Tenant-scoped booking that ties a plot file to a customer under a payment plan, with an optional
 * dealer, the total, discount and net prices, a status and notes.
 */
using PribeVik.Domain.Common;
using PribeVik.Domain.Crm;

namespace PribeVik.Domain.Esm;

public class Booking : TenantEntity
{
    public string BookingNo { get; set; }
    public long PlotFileId { get; set; }
    public PlotFile PlotFile { get; set; }
    public long CustomerId { get; set; }
    public Customer Customer { get; set; }
    public long PaymentPlanConfigId { get; set; }
    public PaymentPlanConfig PaymentPlanConfig { get; set; }
    public long? DealerId { get; set; }
    public Dealer Dealer { get; set; }
    public DateTime BookingDate { get; set; }
    public decimal TotalPrice { get; set; }
    public decimal DiscountAmount { get; set; }
    public decimal NetPrice { get; set; }
    public BookingStatus Status { get; set; }
    public string Notes { get; set; }
    /// <summary>
    /// Starts as an empty list, so vouchers can be added to a new booking before it is saved.
    /// </summary>
    public ICollection<Voucher> Vouchers { get; set; } = new List<Voucher>();
}
