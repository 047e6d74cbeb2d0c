/*
 * Dealer CRUD built on CrudService<Dealer>. Create and update pass a hook that stores the uploaded
 * logo, and the list and the report share one keyword filter.
 */
using Microsoft.AspNetCore.Http;
using PribeVik.Application.Common.Interfaces;
using PribeVik.Application.Common.Services;
using PribeVik.Application.Esm.Interfaces;
using PribeVik.Application.Esm.Services.Dealers.Dtos;
using PribeVik.Common.Models.Responses;
using PribeVik.Domain.Esm;
using PribeVik.Infrastructure.Persistence;

namespace PribeVik.Application.Esm.Services.Dealers;

public class DealerService(ApplicationDbContext db, IFileStorageService files) : CrudService<Dealer>(db, "Dealer"), IDealerService
{
    /// <summary>
    /// Sets LogoUrl to the path SaveAsync returns under "dealers"; when SaveAsync yields null, the
    /// current LogoUrl is kept. It always returns null, the same result PaymentPlanConfigService's
    /// Validate hook gives when nothing is wrong.
    /// </summary>
    private async Task<string> SaveLogo(Dealer dealer, IFormFile logo)
    {
        dealer.LogoUrl = await files.SaveAsync(logo, "dealers") ?? dealer.LogoUrl;
        return null;
    }

    /// <summary>
    /// A null or empty Keyword returns every dealer. Otherwise the Keyword must appear within Name,
    /// CompanyName, CNIC or Phone; Email is not searched.
    /// </summary>
    private IQueryable<Dealer> Filter(GetDealerListReqDto r) => Set.Where(d => string.IsNullOrEmpty(r.Keyword)
        || d.Name.Contains(r.Keyword) || d.CompanyName.Contains(r.Keyword) || d.CNIC.Contains(r.Keyword) || d.Phone.Contains(r.Keyword));

    public Task<Response<CreateDealerResDto>> CreateDealerAsync(CreateDealerReqDto r) => CreateAsync<CreateDealerResDto>(r, d => SaveLogo(d, r.Logo));
    public Task<Response<GetDealerResDto>> GetDealerByIdAsync(long id) => GetByIdAsync<GetDealerResDto>(id);
    public Task<Response<ResponseListDto<GetDealerListResDto>>> GetDealersAsync(GetDealerListReqDto r) => GetListAsync<GetDealerListResDto>(Filter(r), r);
    public Task<Response<byte[]>> DownloadDealerReportAsync(DealerReportRequestDto r) => ReportAsync<GetDealerListResDto>(Filter(r), r.Format);
    public Task<Response<bool>> UpdateDealerAsync(long id, UpdateDealerReqDto r) => UpdateAsync(id, r, d => SaveLogo(d, r.Logo));
    public Task<Response<bool>> DeleteDealerAsync(long id) => DeleteAsync(id);
}
