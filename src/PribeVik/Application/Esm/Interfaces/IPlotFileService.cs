/*
 * Contract for plot files: CRUD, a paged list and report, one customer's files for merging, and
 * bulk reserve and release by id list. BookingService books only files whose status is Available
 * or Reserved, marks them Booked, and sets them back to Available when the booking is deleted.
 */
using PribeVik.Application.Esm.Services.PlotFiles.Dtos;
using PribeVik.Common.Models.Responses;

namespace PribeVik.Application.Esm.Interfaces;

public interface IPlotFileService
{
    Task<Response<CreatePlotFileResDto>> CreatePlotFileAsync(CreatePlotFileReqDto request);
    Task<Response<GetPlotFileResDto>> GetPlotFileByIdAsync(long id);
    Task<Response<ResponseListDto<GetPlotFileListResDto>>> GetPlotFilesAsync(GetPlotFileListReqDto request);
    Task<Response<List<PlotFileForMergeResDto>>> GetPlotFilesForMergeByCustomerAsync(long customerId);
    Task<Response<byte[]>> DownloadPlotFileReportAsync(PlotFileReportRequestDto request);
    Task<Response<bool>> UpdatePlotFileAsync(long id, UpdatePlotFileReqDto request);
    Task<Response<bool>> DeletePlotFileAsync(long id);
    Task<Response<bool>> ReservePlotFilesAsync(List<long> plotFileIds);
    Task<Response<bool>> ReleasePlotFilesAsync(List<long> plotFileIds);
}
