/*
 * Premium rule CRUD on the shared base. A name keyword filter is shared by the list and the
 * report, and create and update pass the request on with no extra check.
 */
using PribeVik.Application.Common.Services;
using PribeVik.Application.Esm.Interfaces;
using PribeVik.Application.Esm.Services.PremiumRules.Dtos;
using PribeVik.Common.Models.Responses;
using PribeVik.Domain.Esm;
using PribeVik.Infrastructure.Persistence;

namespace PribeVik.Application.Esm.Services.PremiumRules;

public class PremiumRuleService(ApplicationDbContext db) : CrudService<PremiumRule>(db, "Premium Rule"), IPremiumRuleService
{
    /// <summary>
    /// An empty keyword lists every rule; otherwise the rule name must contain the keyword.
    /// </summary>
    private IQueryable<PremiumRule> Filter(GetPremiumRuleListReqDto r) => Set.Where(p => string.IsNullOrEmpty(r.Keyword) || p.Name.Contains(r.Keyword));

    public Task<Response<CreatePremiumRuleResDto>> CreatePremiumRuleAsync(CreatePremiumRuleReqDto r) => CreateAsync<CreatePremiumRuleResDto>(r);
    public Task<Response<GetPremiumRuleResDto>> GetPremiumRuleByIdAsync(long id) => GetByIdAsync<GetPremiumRuleResDto>(id);
    public Task<Response<ResponseListDto<GetPremiumRuleListResDto>>> GetPremiumRulesAsync(GetPremiumRuleListReqDto r) => GetListAsync<GetPremiumRuleListResDto>(Filter(r), r);
    public Task<Response<byte[]>> DownloadPremiumRuleReportAsync(PremiumRuleReportRequestDto r) => ReportAsync<GetPremiumRuleListResDto>(Filter(r), r.Format);
    public Task<Response<bool>> UpdatePremiumRuleAsync(long id, UpdatePremiumRuleReqDto r) => UpdateAsync(id, r);
    public Task<Response<bool>> DeletePremiumRuleAsync(long id) => DeleteAsync(id);
}
