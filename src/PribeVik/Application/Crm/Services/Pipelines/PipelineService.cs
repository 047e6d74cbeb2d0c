/*
 * Serves pipelines through the CRUD base with two guards: names must be unique, and a pipeline
 * with opportunities cannot be deleted. Detail reads reorder the stages by display position after
 * the base fetch.
 */
using Microsoft.EntityFrameworkCore;
using PribeVik.Application.Common.Services;
using PribeVik.Application.Crm.Interfaces;
using PribeVik.Application.Crm.Services.Pipelines.Dtos;
using PribeVik.Common.Models.Responses;
using PribeVik.Domain.Crm;
using PribeVik.Infrastructure.Persistence;

namespace PribeVik.Application.Crm.Services.Pipelines;

public class PipelineService(ApplicationDbContext db) : CrudService<Pipeline>(db, "Pipeline"), IPipelineService
{
    /// <summary>
    /// Leaving out the entity's own Id lets an update keep its current name while a name held by
    /// another pipeline is still rejected.
    /// </summary>
    private async Task<string> Validate(Pipeline p) =>
        await Set.AnyAsync(x => x.Name == p.Name && x.Id != p.Id) ? "Pipeline name already exists" : null;

    public Task<Response<CreatePipelineResDto>> CreatePipelineAsync(CreatePipelineReqDto request) => CreateAsync<CreatePipelineResDto>(request, Validate);

    public async Task<Response<GetPipelineResDto>> GetPipelineByIdAsync(long id)
    {
        var response = await GetByIdAsync<GetPipelineResDto>(id);
        // Sorted in memory so the stages come back in display order. A not-found response has no
        // Result and is returned untouched.
        if (response.Result != null) response.Result.Stages = response.Result.Stages.OrderBy(s => s.DisplayOrder).ToList();
        return response;
    }

    public Task<Response<ResponseListDto<GetPipelineListResDto>>> GetPipelinesAsync(GetPipelineListReqDto r) =>
        GetListAsync<GetPipelineListResDto>(Set.Where(p => string.IsNullOrEmpty(r.Keyword) || p.Name.Contains(r.Keyword)), r);

    public Task<Response<bool>> UpdatePipelineAsync(long id, UpdatePipelineReqDto request) => UpdateAsync(id, request, Validate);

    /// <summary>
    /// The guard returns a message that blocks deletion while any opportunity points at this
    /// pipeline, or null to let it go ahead.
    /// </summary>
    public Task<Response<bool>> DeletePipelineAsync(long id) => DeleteAsync(id, async p =>
        await Db.Opportunities.AnyAsync(o => o.PipelineId == p.Id) ? "Pipeline has opportunities and cannot be deleted" : null);
}
