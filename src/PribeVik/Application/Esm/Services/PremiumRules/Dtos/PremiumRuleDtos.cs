/*
 * Shapes for premium rules, each tying a feature type to a premium percentage and an active flag.
 * They also cover paged keyword lists and report requests.
 */
using PribeVik.Domain.Esm;
using PribeVik.Common.Models;

namespace PribeVik.Application.Esm.Services.PremiumRules.Dtos;

public class CreatePremiumRuleReqDto
{
    public string Name { get; set; }
    public FeatureType FeatureType { get; set; }
    /// <summary>
    /// Stored as a decimal percentage. These shapes enforce no range on it.
    /// </summary>
    public decimal PremiumPercentage { get; set; }
    public bool IsActive { get; set; }
}

public class UpdatePremiumRuleReqDto : CreatePremiumRuleReqDto;

public class CreatePremiumRuleResDto { public long Id { get; set; } }

public class GetPremiumRuleListResDto
{
    public long Id { get; set; }
    public string Name { get; set; }
    public FeatureType FeatureType { get; set; }
    public decimal PremiumPercentage { get; set; }
    public bool IsActive { get; set; }
    public DateTime CreatedAt { get; set; }
}

public class GetPremiumRuleResDto : GetPremiumRuleListResDto;

public class GetPremiumRuleListReqDto : PagedRequestDto;

public class PremiumRuleReportRequestDto : GetPremiumRuleListReqDto { public string Format { get; set; } }
