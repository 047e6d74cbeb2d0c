/*
 * Contract for vouchers with no create method, since BookingService generates each booking's
 * vouchers. Lists come either paged or, for one booking, as a plain list.
 */
using PribeVik.Application.Esm.Services.Vouchers.Dtos;
using PribeVik.Common.Models.Responses;

namespace PribeVik.Application.Esm.Interfaces;

public interface IVoucherService
{
    Task<Response<GetVoucherResDto>> GetVoucherByIdAsync(long id);
    Task<Response<ResponseListDto<GetVoucherListResDto>>> GetVouchersAsync(GetVoucherListReqDto request);
    Task<Response<List<GetVoucherListResDto>>> GetVouchersByBookingIdAsync(long bookingId);
    Task<Response<bool>> UpdateVoucherAsync(long id, UpdateVoucherReqDto request);
    Task<Response<bool>> DeleteVoucherAsync(long id);
}
