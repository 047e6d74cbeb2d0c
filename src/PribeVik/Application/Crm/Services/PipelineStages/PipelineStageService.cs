/*
 * Serves pipeline stages through the CRUD base, with Validate checking on create and update that
 * the referenced pipeline exists. The list method builds its own query instead of using
 * GetListAsync, so it can filter by pipeline and order by display position before paging.
 */
using Mapster;
using Microsoft.EntityFrameworkCore;
using PribeVik.Application.Common.Services;
using PribeVik.Application.Crm.Interfaces;
using PribeVik.Application.Crm.Services.PipelineStages.Dtos;
using PribeVik.Common.Models;
using PribeVik.Common.Models.Responses;
using PribeVik.Domain.Crm;
using PribeVik.Infrastructure.Persistence;

namespace PribeVik.Application.Crm.Services.PipelineStages;

public class PipelineStageService(ApplicationDbContext db) : CrudService<PipelineStage>(db, "Pipeline stage"), IPipelineStageService
{
    /// <summary>
    /// Null means the pipeline exists; otherwise the message is the failure text.
    /// </summary>
    private async Task<string> Validate(PipelineStage s) => await Db.Pipelines.AnyAsync(p => p.Id == s.PipelineId) ? null : "Pipeline not found";

    public Task<Response<CreatePipelineStageResDto>> CreatePipelineStageAsync(CreatePipelineStageReqDto request) => CreateAsync<CreatePipelineStageResDto>(request, Validate);

    public Task<Response<GetPipelineStageResDto>> GetPipelineStageByIdAsync(long id) => GetByIdAsync<GetPipelineStageResDto>(id);

    public async Task<Response<ResponseListDto<GetPipelineStageListResDto>>> GetPipelineStagesAsync(GetPipelineStageListReqDto r) =>
        Response<ResponseListDto<GetPipelineStageListResDto>>.Success(await Set
            .Where(s => (r.PipelineId == null || s.PipelineId == r.PipelineId) && (string.IsNullOrEmpty(r.Keyword) || s.Name.Contains(r.Keyword)))
            .OrderBy(s => s.DisplayOrder).ThenBy(s => s.Id).ProjectToType<GetPipelineStageListResDto>().ToPagedListAsync(r), "Pipeline stage list retrieved successfully");

    public Task<Response<bool>> UpdatePipelineStageAsync(long id, UpdatePipelineStageReqDto request) => UpdateAsync(id, request, Validate);

    public Task<Response<bool>> DeletePipelineStageAsync(long id) => DeleteAsync(id);
}
