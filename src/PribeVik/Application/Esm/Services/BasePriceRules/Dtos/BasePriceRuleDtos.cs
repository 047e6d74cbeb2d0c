/*
 * Request and response shapes for base price rules. A rule prices one plot size for one
 * PlotUseType from EffectiveFrom onward. BookingService looks at the active rules that match a
 * file's size and use type and picks the one with the latest EffectiveFrom up to today.
 */
using PribeVik.Domain.Esm;
using PribeVik.Common.Models;

namespace PribeVik.Application.Esm.Services.BasePriceRules.Dtos;

public class CreateBasePriceRuleReqDto
{
    public long PlotSizeId { get; set; }
    public PlotUseType PlotUseType { get; set; }
    public decimal BasePrice { get; set; }
    public DateTime EffectiveFrom { get; set; }
    public bool IsActive { get; set; }
}

public class UpdateBasePriceRuleReqDto : CreateBasePriceRuleReqDto;

public class CreateBasePriceRuleResDto { public long Id { get; set; } }

public class GetBasePriceRuleListResDto
{
    public long Id { get; set; }
    public long PlotSizeId { get; set; }
    public PlotUseType PlotUseType { get; set; }
    public decimal BasePrice { get; set; }
    public DateTime EffectiveFrom { get; set; }
    public bool IsActive { get; set; }
    /// <summary>
    /// Name of the related plot size, carried next to its id for display.
    /// </summary>
    public string PlotSizeName { get; set; }
    public DateTime CreatedAt { get; set; }
}

public class GetBasePriceRuleResDto : GetBasePriceRuleListResDto;

public class GetBasePriceRuleListReqDto : PagedRequestDto;

public class BasePriceRuleReportRequestDto : GetBasePriceRuleListReqDto { public string Format { get; set; } }
