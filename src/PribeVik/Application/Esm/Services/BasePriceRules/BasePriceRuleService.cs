using PribeVik.Application.Common.Services;
using PribeVik.Application.Esm.Interfaces;
using PribeVik.Application.Esm.Services.BasePriceRules.Dtos;
using PribeVik.Common.Models.Responses;
using PribeVik.Domain.Esm;
using PribeVik.Infrastructure.Persistence;

namespace PribeVik.Application.Esm.Services.BasePriceRules;

public class BasePriceRuleService(ApplicationDbContext db) : CrudService<BasePriceRule>(db, "Base price rule"), IBasePriceRuleService
{
    private IQueryable<BasePriceRule> Filter(GetBasePriceRuleListReqDto r) => Set.Where(p => string.IsNullOrEmpty(r.Keyword) || p.PlotSize.Name.Contains(r.Keyword));

    public Task<Response<CreateBasePriceRuleResDto>> CreateBasePriceRuleAsync(CreateBasePriceRuleReqDto request) => CreateAsync<CreateBasePriceRuleResDto>(request);
    public Task<Response<GetBasePriceRuleResDto>> GetBasePriceRuleByIdAsync(long id) => GetByIdAsync<GetBasePriceRuleResDto>(id);
    public Task<Response<ResponseListDto<GetBasePriceRuleListResDto>>> GetBasePriceRulesAsync(GetBasePriceRuleListReqDto request) => GetListAsync<GetBasePriceRuleListResDto>(Filter(request), request);
    public Task<Response<byte[]>> DownloadBasePriceRuleReportAsync(BasePriceRuleReportRequestDto request) => ReportAsync<GetBasePriceRuleListResDto>(Filter(request), request.Format);
    public Task<Response<bool>> UpdateBasePriceRuleAsync(long id, UpdateBasePriceRuleReqDto request) => UpdateAsync(id, request);
    public Task<Response<bool>> DeleteBasePriceRuleAsync(long id) => DeleteAsync(id);
}
