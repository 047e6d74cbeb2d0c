/*
 * Request and response shapes for blocks. LandId is nullable, so a block need not belong to a
 * land. LandName carries the land's name in read DTOs, and the report request adds a Format to the
 * list filters.
 */
using PribeVik.Common.Models;

namespace PribeVik.Application.Esm.Services.Blocks.Dtos;

public class CreateBlockReqDto
{
    public long? LandId { get; set; }
    public string Name { get; set; }
    public string Code { get; set; }
    public string Description { get; set; }
}

public class UpdateBlockReqDto : CreateBlockReqDto;

public class CreateBlockResDto { public long Id { get; set; } }

public class GetBlockListResDto
{
    public long Id { get; set; }
    public long? LandId { get; set; }
    public string Name { get; set; }
    public string Code { get; set; }
    public string Description { get; set; }
    public string LandName { get; set; }
    public DateTime CreatedAt { get; set; }
}

public class GetBlockResDto : GetBlockListResDto;

/// <summary>
/// A null LandId lists blocks of every land.
/// </summary>
public class GetBlockListReqDto : PagedRequestDto { public long? LandId { get; set; } }

public class BlockReportRequestDto : GetBlockListReqDto { public string Format { get; set; } }
