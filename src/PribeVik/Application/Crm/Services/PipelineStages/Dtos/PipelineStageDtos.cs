/*
 * Request and response shapes for pipeline stages. The read DTOs inherit the create fields, so
 * they return PipelineId, Name, DisplayOrder and Probability along with Id, PipelineName and
 * CreatedAt.
 */
using PribeVik.Common.Models;

namespace PribeVik.Application.Crm.Services.PipelineStages.Dtos;

public class CreatePipelineStageReqDto
{
    public long PipelineId { get; set; }
    public string Name { get; set; }
    public int DisplayOrder { get; set; }
    public decimal Probability { get; set; }
}

public class UpdatePipelineStageReqDto : CreatePipelineStageReqDto;

public class CreatePipelineStageResDto
{
    public long Id { get; set; }
}

public class GetPipelineStageListResDto : CreatePipelineStageReqDto
{
    public long Id { get; set; }
    public string PipelineName { get; set; }
    public DateTime CreatedAt { get; set; }
}

public class GetPipelineStageResDto : GetPipelineStageListResDto;

public class GetPipelineStageListReqDto : PagedRequestDto
{
    /// <summary>
    /// Null lists stages of every pipeline; a value limits the list to that pipeline.
    /// </summary>
    public long? PipelineId { get; set; }
}
