/*
 * Request and response shapes for map versions. Callers send only the map, the file URL and the
 * notes.
 */
using PribeVik.Common.Models;

namespace PribeVik.Application.Esm.Services.MapVersions.Dtos;

public class CreateMapVersionReqDto
{
    public long MapId { get; set; }
    public string FileUrl { get; set; }
    public string Notes { get; set; }
}

public class UpdateMapVersionReqDto : CreateMapVersionReqDto;

/// <summary>
/// VersionNo is not part of the request; MapVersionService numbers each version itself.
/// </summary>
public class CreateMapVersionResDto
{
    public long Id { get; set; }
    public int VersionNo { get; set; }
}

public class GetMapVersionListResDto
{
    public long Id { get; set; }
    public long MapId { get; set; }
    public string FileUrl { get; set; }
    public string Notes { get; set; }
    public int VersionNo { get; set; }
    /// <summary>
    /// CreateMapVersionAsync sets this flag on the newest version and clears it on that map's other
    /// versions.
    /// </summary>
    public bool IsCurrent { get; set; }
    public string MapName { get; set; }
    public DateTime CreatedAt { get; set; }
}

public class GetMapVersionResDto : GetMapVersionListResDto;

public class GetMapVersionListReqDto : PagedRequestDto { public long? MapId { get; set; } }
