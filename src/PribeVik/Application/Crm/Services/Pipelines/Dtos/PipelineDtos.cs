/*
 * Request and response shapes for pipelines. The detail DTO extends the list DTO with the
 * pipeline's stages, reusing the stage list DTO.
 */
using PribeVik.Application.Crm.Services.PipelineStages.Dtos;
using PribeVik.Common.Models;

namespace PribeVik.Application.Crm.Services.Pipelines.Dtos;

public class CreatePipelineReqDto
{
    public string Name { get; set; }
    public string Description { get; set; }
}

public class UpdatePipelineReqDto : CreatePipelineReqDto;

public class CreatePipelineResDto
{
    public long Id { get; set; }
}

public class GetPipelineListResDto : CreatePipelineReqDto
{
    public long Id { get; set; }
    public DateTime CreatedAt { get; set; }
}

public class GetPipelineResDto : GetPipelineListResDto
{
    /// <summary>
    /// PipelineService sorts this list by DisplayOrder after the fetch.
    /// </summary>
    public List<GetPipelineStageListResDto> Stages { get; set; }
}

public class GetPipelineListReqDto : PagedRequestDto;
