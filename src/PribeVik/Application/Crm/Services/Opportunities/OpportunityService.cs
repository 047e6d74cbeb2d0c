/*
 * Manages opportunities on the CRUD base and keeps each one's stage inside its pipeline. Create
 * and update hand Validate to the base, and Validate may fill in a default stage on the entity.
 * MoveOpportunityStageAsync changes only the stage and saves through the context itself.
 */
using Microsoft.EntityFrameworkCore;
using PribeVik.Application.Common.Services;
using PribeVik.Application.Crm.Interfaces;
using PribeVik.Application.Crm.Services.Opportunities.Dtos;
using PribeVik.Common.Models.Responses;
using PribeVik.Domain.Crm;
using PribeVik.Infrastructure.Persistence;

namespace PribeVik.Application.Crm.Services.Opportunities;

public class OpportunityService(ApplicationDbContext db) : CrudService<Opportunity>(db, "Opportunity"), IOpportunityService
{
    private async Task<string> Validate(Opportunity o)
    {
        // Deferred query over this pipeline's stages, shared by the defaulting step and the
        // membership check.
        var stages = Db.PipelineStages.Where(s => s.PipelineId == o.PipelineId);
        // A stage id of 0 means none was given, so the first stage by DisplayOrder, then Id, is
        // written into the entity: stages (Id 7, order 2), (Id 4, order 1) and (Id 3, order 1)
        // give 3.
        if (o.PipelineStageId == 0) o.PipelineStageId = await stages.OrderBy(s => s.DisplayOrder).ThenBy(s => s.Id).Select(s => s.Id).FirstOrDefaultAsync();
        // Returns null when the stage belongs to the pipeline, otherwise the message. A pipeline
        // with no stages makes this check false, so the error comes back.
        return await stages.AnyAsync(s => s.Id == o.PipelineStageId) ? null : "Stage does not belong to the pipeline";
    }

    public Task<Response<CreateOpportunityResDto>> CreateOpportunityAsync(CreateOpportunityReqDto request) => CreateAsync<CreateOpportunityResDto>(request, Validate);

    public Task<Response<GetOpportunityResDto>> GetOpportunityByIdAsync(long id) => GetByIdAsync<GetOpportunityResDto>(id);

    public Task<Response<ResponseListDto<GetOpportunityListResDto>>> GetOpportunitiesAsync(GetOpportunityListReqDto r) =>
        GetListAsync<GetOpportunityListResDto>(Set.Where(o => string.IsNullOrEmpty(r.Keyword) || o.Title.Contains(r.Keyword)), r);

    public Task<Response<bool>> UpdateOpportunityAsync(long id, UpdateOpportunityReqDto request) => UpdateAsync(id, request, Validate);

    public async Task<Response<bool>> MoveOpportunityStageAsync(long id, MoveOpportunityStageReqDto request)
    {
        var opportunity = await Set.FirstOrDefaultAsync(o => o.Id == id);
        if (opportunity == null) return Response<bool>.Failure(NotFound);
        // Moving to the current stage is reported as a failure, not a no-op save.
        if (opportunity.PipelineStageId == request.PipelineStageId) return Response<bool>.Failure("Opportunity is already in this stage");
        // The stage must be in the opportunity's current pipeline, so this method cannot change
        // pipelines.
        if (!await Db.PipelineStages.AnyAsync(s => s.Id == request.PipelineStageId && s.PipelineId == opportunity.PipelineId))
            return Response<bool>.Failure("Stage does not belong to the pipeline");
        opportunity.PipelineStageId = request.PipelineStageId;
        await Db.SaveChangesAsync();
        return Response<bool>.Success(true, "Opportunity stage moved successfully");
    }

    public Task<Response<bool>> DeleteOpportunityAsync(long id) => DeleteAsync(id);
}
