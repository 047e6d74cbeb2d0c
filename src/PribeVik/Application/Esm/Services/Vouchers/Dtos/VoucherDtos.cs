/*
 * Shapes for the vouchers of a booking. They cover the few fields an update may change, list and
 * detail rows with payment state, and list filters by booking, status, type and a due date range.
 */
using PribeVik.Common.Models;
using PribeVik.Domain.Esm;

namespace PribeVik.Application.Esm.Services.Vouchers.Dtos;

/// <summary>
/// An update can set only the amount, due date and status. Paid amount and paid date are not part
/// of it.
/// </summary>
public class UpdateVoucherReqDto
{
    public decimal Amount { get; set; }
    public DateTime DueDate { get; set; }
    public VoucherStatus Status { get; set; }
}

public class GetVoucherListResDto
{
    public long Id { get; set; }
    public long BookingId { get; set; }
    public string BookingNo { get; set; }
    public string VoucherNo { get; set; }
    public VoucherType VoucherType { get; set; }
    public decimal Amount { get; set; }
    public DateTime DueDate { get; set; }
    public decimal PaidAmount { get; set; }
    public DateTime? PaidDate { get; set; }
    public VoucherStatus Status { get; set; }
    public DateTime CreatedAt { get; set; }
}

public class GetVoucherResDto : GetVoucherListResDto;

public class GetVoucherListReqDto : PagedRequestDto
{
    public long? BookingId { get; set; }
    public VoucherStatus? Status { get; set; }
    public VoucherType? VoucherType { get; set; }
    /// <summary>
    /// Both ends of the due date range are optional, and the voucher service treats each as
    /// inclusive.
    /// </summary>
    public DateTime? DueDateFrom { get; set; }
    public DateTime? DueDateTo { get; set; }
}
