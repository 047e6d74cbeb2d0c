/*
 * Contract for bookings: create, read, paged list, update and delete. It also has two byte
 * downloads, a filtered list report and one booking's detail form in the requested format.
 */
using PribeVik.Application.Esm.Services.Bookings.Dtos;
using PribeVik.Common.Models.Responses;

namespace PribeVik.Application.Esm.Interfaces;

public interface IBookingService
{
    Task<Response<CreateBookingResDto>> CreateBookingAsync(CreateBookingReqDto request);
    Task<Response<GetBookingResDto>> GetBookingByIdAsync(long id);
    Task<Response<ResponseListDto<GetBookingListResDto>>> GetBookingsAsync(GetBookingListReqDto request);
    Task<Response<byte[]>> DownloadBookingReportAsync(BookingReportRequestDto request);
    Task<Response<byte[]>> DownloadBookingDetailFormAsync(long id, string format);
    Task<Response<bool>> UpdateBookingAsync(long id, UpdateBookingReqDto request);
    Task<Response<bool>> DeleteBookingAsync(long id);
}
