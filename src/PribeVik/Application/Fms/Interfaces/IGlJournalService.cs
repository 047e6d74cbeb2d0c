/*
 * Contract for GL journal CRUD. Create returns its own result DTO, the list is paged through
 * GetGlJournalListReqDto, and update and delete return a bool response.
 */
using PribeVik.Application.Fms.Services.GlJournals.Dtos;
using PribeVik.Common.Models.Responses;

namespace PribeVik.Application.Fms.Interfaces;

public interface IGlJournalService
{
    Task<Response<CreateGlJournalResDto>> CreateAsync(CreateGlJournalReqDto request);
    Task<Response<GetGlJournalResDto>> GetByIdAsync(long id);
    Task<Response<ResponseListDto<GetGlJournalListResDto>>> GetListAsync(GetGlJournalListReqDto request);
    Task<Response<bool>> UpdateAsync(long id, UpdateGlJournalReqDto request);
    Task<Response<bool>> DeleteAsync(long id);
}
