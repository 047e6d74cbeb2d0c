/*
 * Payment plan CRUD on CrudService<PaymentPlanConfig>. One rule check is passed as the hook to
 * both create and update, and the list is filtered by name only.
 */
using PribeVik.Application.Common.Services;
using PribeVik.Application.Esm.Interfaces;
using PribeVik.Application.Esm.Services.PaymentPlanConfigs.Dtos;
using PribeVik.Common.Models.Responses;
using PribeVik.Domain.Esm;
using PribeVik.Infrastructure.Persistence;

namespace PribeVik.Application.Esm.Services.PaymentPlanConfigs;

public class PaymentPlanConfigService(ApplicationDbContext db) : CrudService<PaymentPlanConfig>(db, "Payment Plan Config"), IPaymentPlanConfigService
{
    /// <summary>
    /// The checks run in order and only the first failure's message is returned; null means valid.
    /// For example, a plan with 120 percent and an interval of 0 reports only the percentage error.
    /// Both percentage bounds are inclusive, so 0 and 100 pass. Task.FromResult fits the async hook
    /// signature without an await.
    /// </summary>
    private static Task<string> Validate(PaymentPlanConfig p) => Task.FromResult(
        p.DownPaymentPercentage is < 0 or > 100 ? "Down payment percentage must be between 0 and 100"
        : p.NumberOfInstallments < 0 ? "Number of installments cannot be negative"
        : p.InstallmentIntervalMonths < 1 ? "Installment interval must be at least 1 month" : null);

    public Task<Response<CreatePaymentPlanConfigResDto>> CreatePaymentPlanConfigAsync(CreatePaymentPlanConfigReqDto r) => CreateAsync<CreatePaymentPlanConfigResDto>(r, Validate);
    public Task<Response<GetPaymentPlanConfigResDto>> GetPaymentPlanConfigByIdAsync(long id) => GetByIdAsync<GetPaymentPlanConfigResDto>(id);
    public Task<Response<ResponseListDto<GetPaymentPlanConfigListResDto>>> GetPaymentPlanConfigsAsync(GetPaymentPlanConfigListReqDto r) =>
        GetListAsync<GetPaymentPlanConfigListResDto>(Set.Where(p => string.IsNullOrEmpty(r.Keyword) || p.Name.Contains(r.Keyword)), r);
    public Task<Response<bool>> UpdatePaymentPlanConfigAsync(long id, UpdatePaymentPlanConfigReqDto r) => UpdateAsync(id, r, Validate);
    public Task<Response<bool>> DeletePaymentPlanConfigAsync(long id) => DeleteAsync(id);
}
