/*
 * Payment shapes. A payment may point at a customer, a voucher and a bank account, and each link
 * is optional. Only a completed, cleared payment counts towards its voucher. Responses add
 * PaymentNo and display names filled by PaymentService's mapping.
 */
using PribeVik.Common.Models;
using PribeVik.Domain.Fms;

namespace PribeVik.Application.Fms.Services.Payments.Dtos;

public class CreatePaymentReqDto
{
    public DateTime PaymentDate { get; set; }
    /// <summary>
    /// Must be above zero. With a voucher, a completed and cleared amount may not exceed what the
    /// voucher still has unpaid.
    /// </summary>
    public decimal Amount { get; set; }
    public long? CustomerId { get; set; }
    public long? VoucherId { get; set; }
    public long? BankAccountId { get; set; }
    public PaymentMethod PaymentMethod { get; set; }
    public PaymentInstrumentMethod InstrumentMethod { get; set; }
    public string InstrumentNo { get; set; }
    public PaymentClearingStatus ClearingStatus { get; set; }
    public PaymentStatus Status { get; set; }
    public string Remarks { get; set; }
}

public class UpdatePaymentReqDto : CreatePaymentReqDto;

public class CreatePaymentResDto
{
    public long Id { get; set; }
    public string PaymentNo { get; set; }
}

public class GetPaymentListResDto : CreatePaymentReqDto
{
    public long Id { get; set; }
    public string PaymentNo { get; set; }
    /// <summary>
    /// Built from the first and last name and trimmed; null when there is no customer.
    /// </summary>
    public string CustomerName { get; set; }
    public string VoucherNo { get; set; }
    public string BankAccountName { get; set; }
    public DateTime CreatedAt { get; set; }
}

public class GetPaymentResDto : GetPaymentListResDto;

public class GetPaymentListReqDto : PagedRequestDto;
