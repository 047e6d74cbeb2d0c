using PribeVik.Application.Common.Services;
using PribeVik.Application.Esm.Interfaces;
using PribeVik.Application.Esm.Services.PremiumRules.Dtos;
using PribeVik.Common.Models.Responses;
using PribeVik.Domain.Esm;
using PribeVik.Infrastructure.Persistence;

namespace PribeVik.Application.Esm.Services.PremiumRules;

public class PremiumRuleService(ApplicationDbContext db) : CrudService<PremiumRule>(db, "Premium rule"), IPremiumRuleService
{
    private IQueryable<PremiumRule> Filter(GetPremiumRuleListReqDto r) => Set.Where(p => string.IsNullOrEmpty(r.Keyword) || p.Name.Contains(r.Keyword));

    public Task<Response<CreatePremiumRuleResDto>> CreatePremiumRuleAsync(CreatePremiumRuleReqDto request) => CreateAsync<CreatePremiumRuleResDto>(request);
    public Task<Response<GetPremiumRuleResDto>> GetPremiumRuleByIdAsync(long id) => GetByIdAsync<GetPremiumRuleResDto>(id);
    public Task<Response<ResponseListDto<GetPremiumRuleListResDto>>> GetPremiumRulesAsync(GetPremiumRuleListReqDto request) => GetListAsync<GetPremiumRuleListResDto>(Filter(request), request);
    public Task<Response<byte[]>> DownloadPremiumRuleReportAsync(PremiumRuleReportRequestDto request) => ReportAsync<GetPremiumRuleListResDto>(Filter(request), request.Format);
    public Task<Response<bool>> UpdatePremiumRuleAsync(long id, UpdatePremiumRuleReqDto request) => UpdateAsync(id, request);
    public Task<Response<bool>> DeletePremiumRuleAsync(long id) => DeleteAsync(id);
}
