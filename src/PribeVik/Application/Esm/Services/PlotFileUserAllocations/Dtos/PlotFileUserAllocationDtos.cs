/*
 * Shapes for allocating plot files to users. One create shape is reused for updates and is
 * extended with stored and looked-up fields for responses. The list request filters by user and by
 * plot file.
 */
using PribeVik.Common.Models;

namespace PribeVik.Application.Esm.Services.PlotFileUserAllocations.Dtos;

public class CreatePlotFileUserAllocationReqDto
{
    public long PlotFileId { get; set; }
    public long UserId { get; set; }
    public string Notes { get; set; }
    /// <summary>
    /// A new allocation is active unless the caller sends false.
    /// </summary>
    public bool IsActive { get; set; } = true;
}

public class UpdatePlotFileUserAllocationReqDto : CreatePlotFileUserAllocationReqDto;

public class PlotFileUserAllocationResDto : CreatePlotFileUserAllocationReqDto
{
    public long Id { get; set; }
    public string FileNo { get; set; }
    public string UserName { get; set; }
    public DateTime AllocatedAt { get; set; }
    public DateTime CreatedAt { get; set; }
}

public class GetPlotFileUserAllocationListReqDto : PagedRequestDto
{
    public long? UserId { get; set; }
    public long? PlotFileId { get; set; }
}
