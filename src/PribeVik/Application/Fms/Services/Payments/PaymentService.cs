/*
 * Records payments against vouchers and keeps each voucher's paid total and status in step. Create
 * and update go through the CrudService base with Validate. After any successful create, update or
 * delete, Settle recomputes the affected vouchers from their completed, cleared payments and
 * stores them in a second save. Update and delete read the payment's previous voucher first, so a
 * voucher the payment left is also recounted.
 */
using Mapster;
using Microsoft.EntityFrameworkCore;
using PribeVik.Application.Common.Services;
using PribeVik.Application.Fms.Interfaces;
using PribeVik.Application.Fms.Services.Payments.Dtos;
using PribeVik.Common.Models.Responses;
using PribeVik.Domain.Esm;
using PribeVik.Domain.Fms;
using PribeVik.Infrastructure.Persistence;

namespace PribeVik.Application.Fms.Services.Payments;

public class PaymentService(ApplicationDbContext db) : CrudService<Payment>(db, "Payment"), IPaymentService
{
    /// <summary>
    /// Runs once for the type and registers the display mappings in Mapster's global config before
    /// this service maps anything. Trim keeps a missing first or last name from leaving a stray
    /// space.
    /// </summary>
    static PaymentService()
    {
        TypeAdapterConfig<Payment, GetPaymentListResDto>.NewConfig()
            .Map(d => d.CustomerName, s => s.CustomerId == null ? null : (s.Customer.FirstName + " " + s.Customer.LastName).Trim())
            .Map(d => d.VoucherNo, s => s.Voucher.VoucherNo)
            .Map(d => d.BankAccountName, s => s.BankAccountId == null ? null : s.BankAccount.BankName + " - " + s.BankAccount.AccountNumber);
        // Detail responses reuse the list mappings.
        TypeAdapterConfig<Payment, GetPaymentResDto>.NewConfig().Inherits<Payment, GetPaymentListResDto>();
    }

    // Payments that count towards a voucher's paid amount.
    private IQueryable<Payment> Settled(long? voucherId) =>
        Set.Where(p => p.VoucherId == voucherId && p.Status == PaymentStatus.Completed && p.ClearingStatus == PaymentClearingStatus.Cleared);

    private async Task<string> Validate(Payment p)
    {
        if (p.Amount <= 0) return "Amount must be greater than zero";
        if (p.VoucherId == null) return null;
        var voucher = await Db.Vouchers.FirstOrDefaultAsync(v => v.Id == p.VoucherId);
        if (voucher == null) return "Voucher not found";
        if (voucher.Status == VoucherStatus.Cancelled) return "Voucher is cancelled";
        // Excludes the payment itself, so an update does not count its own old amount. The amounts
        // are summed in memory after loading.
        var paid = (await Settled(p.VoucherId).Where(x => x.Id != p.Id).Select(x => x.Amount).ToListAsync()).Sum();
        // Only a completed, cleared payment is capped. Example: a voucher of 1000 with 600 settled
        // by other payments leaves 400, so 400 passes and 500 fails. A pending or uncleared
        // payment of any size passes.
        return p.Status == PaymentStatus.Completed && p.ClearingStatus == PaymentClearingStatus.Cleared && p.Amount > voucher.Amount - paid ? "Payment is above the voucher's unpaid amount" : null;
    }

    /// <summary>
    /// Null and repeated ids are skipped. For each voucher found, PaidAmount becomes the sum of its
    /// settled payments.
    /// </summary>
    private async Task Settle(params long?[] voucherIds)
    {
        foreach (var id in voucherIds.Where(i => i != null).Distinct())
        {
            var voucher = await Db.Vouchers.FirstOrDefaultAsync(v => v.Id == id);
            if (voucher == null) continue;
            var paid = await Settled(id).Select(p => new { p.Amount, p.PaymentDate }).ToListAsync();
            voucher.PaidAmount = paid.Sum(p => p.Amount);
            // A cancelled voucher keeps its status. Otherwise, for an amount of 1000: 600 settled
            // gives PartiallyPaid, 1000 or more gives Paid, and 0 gives Pending.
            if (voucher.Status != VoucherStatus.Cancelled)
                voucher.Status = voucher.PaidAmount >= voucher.Amount ? VoucherStatus.Paid : voucher.PaidAmount > 0 ? VoucherStatus.PartiallyPaid : VoucherStatus.Pending;
            // PaidDate is the latest settled payment's date, but only while the voucher is Paid.
            // The nullable cast makes Max return null instead of throwing on an empty list.
            voucher.PaidDate = voucher.Status == VoucherStatus.Paid ? paid.Max(p => (DateTime?)p.PaymentDate) : null;
        }
        // One save covers all the vouchers, after the payment's own save in the base method.
        await Db.SaveChangesAsync();
    }

    private Task<long?> VoucherOf(long id) => Set.Where(p => p.Id == id).Select(p => p.VoucherId).FirstOrDefaultAsync();

    public async Task<Response<CreatePaymentResDto>> CreatePaymentAsync(CreatePaymentReqDto request)
    {
        var payment = request.Adapt<Payment>();
        // Numbered before validation, so a rejected payment still calls NextNumberAsync.
        payment.PaymentNo = await NextNumberAsync("PAY");
        var res = await base.CreateAsync<CreatePaymentResDto>(payment, Validate);
        // Voucher totals are recomputed only once the payment has been stored.
        if (res.IsSuccess) await Settle(payment.VoucherId);
        return res;
    }

    public Task<Response<GetPaymentResDto>> GetPaymentByIdAsync(long id) => base.GetByIdAsync<GetPaymentResDto>(id);

    public Task<Response<ResponseListDto<GetPaymentListResDto>>> GetPaymentsAsync(GetPaymentListReqDto request) =>
        base.GetListAsync<GetPaymentListResDto>(string.IsNullOrEmpty(request.Keyword) ? Set : Set.Where(x =>
            x.PaymentNo.Contains(request.Keyword) || x.InstrumentNo.Contains(request.Keyword)), request);

    public async Task<Response<bool>> UpdatePaymentAsync(long id, UpdatePaymentReqDto request)
    {
        // Read before the update, so moving a payment from one voucher to another recounts both.
        // When the voucher is unchanged, Settle drops the duplicate id.
        var old = await VoucherOf(id);
        var res = await base.UpdateAsync(id, request, Validate);
        if (res.IsSuccess) await Settle(old, request.VoucherId);
        return res;
    }

    public async Task<Response<bool>> DeletePaymentAsync(long id)
    {
        // The voucher id must be read while the payment row still exists.
        var old = await VoucherOf(id);
        var res = await base.DeleteAsync(id);
        if (res.IsSuccess) await Settle(old);
        return res;
    }
}
