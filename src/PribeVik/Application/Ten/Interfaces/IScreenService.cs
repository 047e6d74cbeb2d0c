/*
 * Contract for screen catalogue CRUD: create, fetch one, page through by module and keyword,
 * update and delete, each answered with a Response carrying a success flag and message.
 */
using PribeVik.Application.Ten.Services.Screens.Dtos;
using PribeVik.Common.Models.Responses;

namespace PribeVik.Application.Ten.Interfaces;

public interface IScreenService
{
    Task<Response<CreateScreenResDto>> CreateScreenAsync(CreateScreenReqDto request);
    Task<Response<GetScreenResDto>> GetScreenByIdAsync(long id);
    Task<Response<ResponseListDto<GetScreenListResDto>>> GetScreensAsync(GetScreenListReqDto request);
    Task<Response<bool>> UpdateScreenAsync(long id, UpdateScreenReqDto request);
    Task<Response<bool>> DeleteScreenAsync(long id);
}
