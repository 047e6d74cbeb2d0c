/*
 * Tenant-scoped down payment or installment voucher on a Booking, holding the amount due and due
 * date next to the amount and date paid and its status.
 */
using PribeVik.Domain.Common;

namespace PribeVik.Domain.Esm;

public class Voucher : TenantEntity
{
    public long BookingId { get; set; }
    public Booking Booking { get; set; }
    public string VoucherNo { get; set; }
    public VoucherType VoucherType { get; set; }
    public decimal Amount { get; set; }
    public DateTime DueDate { get; set; }
    public decimal PaidAmount { get; set; }
    public DateTime? PaidDate { get; set; }
    public VoucherStatus Status { get; set; }
}
