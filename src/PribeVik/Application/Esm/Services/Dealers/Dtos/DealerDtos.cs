/*
 * Request and response shapes for dealers. The create and update requests carry the logo as an
 * uploaded file, while the responses expose only the stored LogoUrl.
 */
using Microsoft.AspNetCore.Http;
using PribeVik.Common.Models;

namespace PribeVik.Application.Esm.Services.Dealers.Dtos;

public class CreateDealerReqDto
{
    public string Name { get; set; }
    public string CompanyName { get; set; }
    public string CNIC { get; set; }
    public string Phone { get; set; }
    public string Email { get; set; }
    public string Address { get; set; }
    public decimal CommissionPercentage { get; set; }
    public IFormFile Logo { get; set; }
    public bool IsActive { get; set; }
}

/// <summary>
/// An update takes the same fields as a create, so every update request carries all of them,
/// including IsActive and CommissionPercentage.
/// </summary>
public class UpdateDealerReqDto : CreateDealerReqDto;

public class CreateDealerResDto { public long Id { get; set; } }

public class GetDealerListResDto
{
    public long Id { get; set; }
    public string Name { get; set; }
    public string CompanyName { get; set; }
    public string CNIC { get; set; }
    public string Phone { get; set; }
    public string Email { get; set; }
    public string Address { get; set; }
    public decimal CommissionPercentage { get; set; }
    public bool IsActive { get; set; }
    public string LogoUrl { get; set; }
    public DateTime CreatedAt { get; set; }
}

public class GetDealerResDto : GetDealerListResDto;

public class GetDealerListReqDto : PagedRequestDto;

/// <summary>
/// DealerService passes Format unchanged to the base ReportAsync.
/// </summary>
public class DealerReportRequestDto : GetDealerListReqDto { public string Format { get; set; } }
