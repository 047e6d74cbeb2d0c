/*
 * Request and response shapes for maps, which may belong to a block. The detail shape adds the
 * map's versions, using the list-row shape from MapVersionDtos.
 */
using PribeVik.Common.Models;
using PribeVik.Application.Esm.Services.MapVersions.Dtos;

namespace PribeVik.Application.Esm.Services.Maps.Dtos;

public class CreateMapReqDto
{
    public string Name { get; set; }
    public long? BlockId { get; set; }
    public string Description { get; set; }
}

public class UpdateMapReqDto : CreateMapReqDto;

public class CreateMapResDto { public long Id { get; set; } }

public class GetMapListResDto
{
    public long Id { get; set; }
    public string Name { get; set; }
    public long? BlockId { get; set; }
    public string Description { get; set; }
    public string BlockName { get; set; }
    public DateTime CreatedAt { get; set; }
}

public class GetMapResDto : GetMapListResDto { public List<GetMapVersionListResDto> Versions { get; set; } }

public class GetMapListReqDto : PagedRequestDto;

/// <summary>
/// MapService passes Format unchanged to the base ReportAsync.
/// </summary>
public class MapReportRequestDto : GetMapListReqDto { public string Format { get; set; } }
