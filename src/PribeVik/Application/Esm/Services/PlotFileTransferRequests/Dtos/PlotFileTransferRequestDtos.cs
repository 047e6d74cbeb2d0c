/*
 * Request and response shapes for transfers of a booking from one customer to another. They reuse
 * the shared request DTOs, so the generic request service handles transfers like any other request
 * kind.
 */
using PribeVik.Application.Esm.Services.PlotFileRequests;

namespace PribeVik.Application.Esm.Services.PlotFileTransferRequests.Dtos;

public class CreatePlotFileTransferRequestReqDto
{
    public long BookingId { get; set; }
    public long FromCustomerId { get; set; }
    public long ToCustomerId { get; set; }
    public decimal TransferFee { get; set; }
    public string Reason { get; set; }
}

public class CreatePlotFileTransferRequestResDto { public long Id { get; set; } }

/// <summary>
/// Adds the booking, both customers and the fee to the shared request fields. BookingNo and the two
/// customer names have no same-named source on the request. The transfer service's registered
/// mappings fill them.
/// </summary>
public class GetPlotFileTransferRequestListResDto : PlotFileRequestResDto
{
    public long BookingId { get; set; }
    public string BookingNo { get; set; }
    public long FromCustomerId { get; set; }
    public string FromCustomerName { get; set; }
    public long ToCustomerId { get; set; }
    public string ToCustomerName { get; set; }
    public decimal TransferFee { get; set; }
}

public class GetPlotFileTransferRequestResDto : GetPlotFileTransferRequestListResDto;
public class GetPlotFileTransferRequestListReqDto : PlotFileRequestListReqDto;
public class ApprovePlotFileTransferRequestDto : PlotFileRequestApproveDto;
public class RejectPlotFileTransferRequestDto : PlotFileRequestRejectDto;
