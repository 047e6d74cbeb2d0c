/*
 * Tenant-scoped payment of an amount on a date, optionally linked to a customer, a voucher and a
 * bank account, recording the method, the instrument and its number, the clearing state and the
 * status.
 */
using PribeVik.Domain.Common;
using PribeVik.Domain.Crm;
using PribeVik.Domain.Esm;

namespace PribeVik.Domain.Fms;

public class Payment : TenantEntity
{
    public string PaymentNo { get; set; }
    public DateTime PaymentDate { get; set; }
    public decimal Amount { get; set; }
    public long? CustomerId { get; set; }
    public Customer Customer { get; set; }
    public long? VoucherId { get; set; }
    public Voucher Voucher { get; set; }
    public long? BankAccountId { get; set; }
    public BankAccount BankAccount { get; set; }
    public PaymentMethod PaymentMethod { get; set; }
    public PaymentInstrumentMethod InstrumentMethod { get; set; }
    public string InstrumentNo { get; set; }
    /// <summary>
    /// Clearing is held apart from Status, so each of the two can be set on its own.
    /// </summary>
    public PaymentClearingStatus ClearingStatus { get; set; }
    public PaymentStatus Status { get; set; }
    public string Remarks { get; set; }
}
