using PribeVik.Application.Esm.Services.Bookings.Dtos;
using PribeVik.Common.Models.Responses;

namespace PribeVik.Application.Esm.Interfaces;

public interface IBookingService
{
    Task<Response<CreateBookingResDto>> CreateBookingAsync(CreateBookingReqDto request);
}
