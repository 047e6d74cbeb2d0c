/*
 * Serves base price rules through the CRUD base with no extra validation. The list and the report
 * share Filter, so both apply the same keyword condition.
 */
using PribeVik.Application.Common.Services;
using PribeVik.Application.Esm.Interfaces;
using PribeVik.Application.Esm.Services.BasePriceRules.Dtos;
using PribeVik.Common.Models.Responses;
using PribeVik.Domain.Esm;
using PribeVik.Infrastructure.Persistence;

namespace PribeVik.Application.Esm.Services.BasePriceRules;

public class BasePriceRuleService(ApplicationDbContext db) : CrudService<BasePriceRule>(db, "Base Price Rule"), IBasePriceRuleService
{
    /// <summary>
    /// The keyword is matched against the related plot size's name, not a field of the rule itself.
    /// An empty keyword keeps every rule.
    /// </summary>
    private IQueryable<BasePriceRule> Filter(GetBasePriceRuleListReqDto r) => Set.Where(p => string.IsNullOrEmpty(r.Keyword) || p.PlotSize.Name.Contains(r.Keyword));

    public Task<Response<CreateBasePriceRuleResDto>> CreateBasePriceRuleAsync(CreateBasePriceRuleReqDto r) => CreateAsync<CreateBasePriceRuleResDto>(r);
    public Task<Response<GetBasePriceRuleResDto>> GetBasePriceRuleByIdAsync(long id) => GetByIdAsync<GetBasePriceRuleResDto>(id);
    public Task<Response<ResponseListDto<GetBasePriceRuleListResDto>>> GetBasePriceRulesAsync(GetBasePriceRuleListReqDto r) => GetListAsync<GetBasePriceRuleListResDto>(Filter(r), r);
    /// <summary>
    /// Format is passed unchanged to the base report method.
    /// </summary>
    public Task<Response<byte[]>> DownloadBasePriceRuleReportAsync(BasePriceRuleReportRequestDto r) => ReportAsync<GetBasePriceRuleListResDto>(Filter(r), r.Format);
    public Task<Response<bool>> UpdateBasePriceRuleAsync(long id, UpdateBasePriceRuleReqDto r) => UpdateAsync(id, r);
    public Task<Response<bool>> DeleteBasePriceRuleAsync(long id) => DeleteAsync(id);
}
