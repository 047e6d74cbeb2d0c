/*
 * Voucher reads, updates and deletes on the shared base; vouchers are not created here. Lists can
 * filter on any mix of keyword, booking, status, type and due date range. A booking's vouchers
 * come back ordered by due date.
 */
using Mapster;
using Microsoft.EntityFrameworkCore;
using PribeVik.Application.Common.Services;
using PribeVik.Application.Esm.Interfaces;
using PribeVik.Application.Esm.Services.Vouchers.Dtos;
using PribeVik.Common.Models.Responses;
using PribeVik.Domain.Esm;
using PribeVik.Infrastructure.Persistence;

namespace PribeVik.Application.Esm.Services.Vouchers;

public class VoucherService(ApplicationDbContext db) : CrudService<Voucher>(db, "Voucher"), IVoucherService
{
    public Task<Response<GetVoucherResDto>> GetVoucherByIdAsync(long id) => GetByIdAsync<GetVoucherResDto>(id);

    public Task<Response<ResponseListDto<GetVoucherListResDto>>> GetVouchersAsync(GetVoucherListReqDto r) => GetListAsync<GetVoucherListResDto>(Set.Where(v =>
        (string.IsNullOrEmpty(r.Keyword) || v.VoucherNo.Contains(r.Keyword)) && (r.BookingId == null || v.BookingId == r.BookingId) &&
        (r.Status == null || v.Status == r.Status) && (r.VoucherType == null || v.VoucherType == r.VoucherType) &&
        (r.DueDateFrom == null || v.DueDate >= r.DueDateFrom) && (r.DueDateTo == null || v.DueDate <= r.DueDateTo)), r);

    public async Task<Response<List<GetVoucherListResDto>>> GetVouchersByBookingIdAsync(long bookingId) =>
        Response<List<GetVoucherListResDto>>.Success(await Set.Where(v => v.BookingId == bookingId).OrderBy(v => v.DueDate)
            .ProjectToType<GetVoucherListResDto>().ToListAsync(), "Voucher list retrieved successfully");

    public Task<Response<bool>> UpdateVoucherAsync(long id, UpdateVoucherReqDto request) => UpdateAsync(id, request);

    public Task<Response<bool>> DeleteVoucherAsync(long id) =>
        DeleteAsync(id, v => Task.FromResult(v.PaidAmount > 0 ? "Paid voucher cannot be deleted" : null));
}
