/*
 * Contract for payment records: create returns the new id and payment number, reads return one
 * payment or a paged list, and update and delete report success as a bool.
 */
using PribeVik.Application.Fms.Services.Payments.Dtos;
using PribeVik.Common.Models.Responses;

namespace PribeVik.Application.Fms.Interfaces;

public interface IPaymentService
{
    Task<Response<CreatePaymentResDto>> CreatePaymentAsync(CreatePaymentReqDto request);
    Task<Response<GetPaymentResDto>> GetPaymentByIdAsync(long id);
    Task<Response<ResponseListDto<GetPaymentListResDto>>> GetPaymentsAsync(GetPaymentListReqDto request);
    Task<Response<bool>> UpdatePaymentAsync(long id, UpdatePaymentReqDto request);
    Task<Response<bool>> DeletePaymentAsync(long id);
}
