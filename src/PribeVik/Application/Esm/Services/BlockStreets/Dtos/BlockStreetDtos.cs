/*
 * Request and response shapes for block streets. Each street belongs to one block through a
 * required BlockId. Read DTOs add the block's name and the creation time, and the report request
 * extends the list filters with a Format.
 */
using PribeVik.Common.Models;

namespace PribeVik.Application.Esm.Services.BlockStreets.Dtos;

public class CreateBlockStreetReqDto
{
    public long BlockId { get; set; }
    public string Name { get; set; }
    public string Code { get; set; }
}

public class UpdateBlockStreetReqDto : CreateBlockStreetReqDto;

public class CreateBlockStreetResDto { public long Id { get; set; } }

public class GetBlockStreetListResDto
{
    public long Id { get; set; }
    public long BlockId { get; set; }
    public string Name { get; set; }
    public string Code { get; set; }
    public string BlockName { get; set; }
    public DateTime CreatedAt { get; set; }
}

public class GetBlockStreetResDto : GetBlockStreetListResDto;

/// <summary>
/// A null BlockId lists streets of all blocks.
/// </summary>
public class GetBlockStreetListReqDto : PagedRequestDto { public long? BlockId { get; set; } }

public class BlockStreetReportRequestDto : GetBlockStreetListReqDto { public string Format { get; set; } }
