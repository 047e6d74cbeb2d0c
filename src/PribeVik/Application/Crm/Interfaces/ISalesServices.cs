/*
 * Contracts for the sales side of the CRM: leads, pipelines, pipeline stages and opportunities.
 * Each follows the same pattern of create returning an Id DTO, get by id, a paged filtered list,
 * update and delete returning a bool, all wrapped in a Response. Opportunities add one extra
 * operation for changing stage.
 */
using PribeVik.Application.Crm.Services.Leads.Dtos;
using PribeVik.Application.Crm.Services.Opportunities.Dtos;
using PribeVik.Application.Crm.Services.PipelineStages.Dtos;
using PribeVik.Application.Crm.Services.Pipelines.Dtos;
using PribeVik.Common.Models.Responses;

namespace PribeVik.Application.Crm.Interfaces;

/// <summary>
/// Implemented by LeadService on top of CrudService, which also stores an optional attachment on
/// create and update.
/// </summary>
public interface ILeadService
{
    Task<Response<CreateLeadResDto>> CreateLeadAsync(CreateLeadReqDto request);
    Task<Response<GetLeadResDto>> GetLeadByIdAsync(long id);
    Task<Response<ResponseListDto<GetLeadListResDto>>> GetLeadsAsync(GetLeadListReqDto request);
    Task<Response<bool>> UpdateLeadAsync(long id, UpdateLeadReqDto request);
    Task<Response<bool>> DeleteLeadAsync(long id);
}

/// <summary>
/// Pipelines are named in opportunity responses through PipelineName.
/// </summary>
public interface IPipelineService
{
    Task<Response<CreatePipelineResDto>> CreatePipelineAsync(CreatePipelineReqDto request);
    Task<Response<GetPipelineResDto>> GetPipelineByIdAsync(long id);
    Task<Response<ResponseListDto<GetPipelineListResDto>>> GetPipelinesAsync(GetPipelineListReqDto request);
    Task<Response<bool>> UpdatePipelineAsync(long id, UpdatePipelineReqDto request);
    Task<Response<bool>> DeletePipelineAsync(long id);
}

/// <summary>
/// Stages are referenced by opportunities through PipelineStageId.
/// </summary>
public interface IPipelineStageService
{
    Task<Response<CreatePipelineStageResDto>> CreatePipelineStageAsync(CreatePipelineStageReqDto request);
    Task<Response<GetPipelineStageResDto>> GetPipelineStageByIdAsync(long id);
    Task<Response<ResponseListDto<GetPipelineStageListResDto>>> GetPipelineStagesAsync(GetPipelineStageListReqDto request);
    Task<Response<bool>> UpdatePipelineStageAsync(long id, UpdatePipelineStageReqDto request);
    Task<Response<bool>> DeletePipelineStageAsync(long id);
}

public interface IOpportunityService
{
    Task<Response<CreateOpportunityResDto>> CreateOpportunityAsync(CreateOpportunityReqDto request);
    Task<Response<GetOpportunityResDto>> GetOpportunityByIdAsync(long id);
    Task<Response<ResponseListDto<GetOpportunityListResDto>>> GetOpportunitiesAsync(GetOpportunityListReqDto request);
    Task<Response<bool>> UpdateOpportunityAsync(long id, UpdateOpportunityReqDto request);
    /// <summary>
    /// Its request carries only PipelineStageId, unlike UpdateOpportunityAsync, which takes the
    /// full field set.
    /// </summary>
    Task<Response<bool>> MoveOpportunityStageAsync(long id, MoveOpportunityStageReqDto request);
    Task<Response<bool>> DeleteOpportunityAsync(long id);
}
