/*
 * Request and response shapes for payment plans. A plan is defined by a down payment percentage
 * plus a count of installments spaced a fixed number of months apart.
 */
using PribeVik.Common.Models;

namespace PribeVik.Application.Esm.Services.PaymentPlanConfigs.Dtos;

public class CreatePaymentPlanConfigReqDto
{
    public string Name { get; set; }
    /// <summary>
    /// PaymentPlanConfigService rejects values outside 0 to 100 here, negative installment counts,
    /// and intervals shorter than 1 month. Zero installments are accepted.
    /// </summary>
    public decimal DownPaymentPercentage { get; set; }
    public int NumberOfInstallments { get; set; }
    public int InstallmentIntervalMonths { get; set; }
    public bool IsActive { get; set; }
}

public class UpdatePaymentPlanConfigReqDto : CreatePaymentPlanConfigReqDto;

public class CreatePaymentPlanConfigResDto { public long Id { get; set; } }

public class GetPaymentPlanConfigListResDto
{
    public long Id { get; set; }
    public string Name { get; set; }
    public decimal DownPaymentPercentage { get; set; }
    public int NumberOfInstallments { get; set; }
    public int InstallmentIntervalMonths { get; set; }
    public bool IsActive { get; set; }
    public DateTime CreatedAt { get; set; }
}

public class GetPaymentPlanConfigResDto : GetPaymentPlanConfigListResDto;

public class GetPaymentPlanConfigListReqDto : PagedRequestDto;
