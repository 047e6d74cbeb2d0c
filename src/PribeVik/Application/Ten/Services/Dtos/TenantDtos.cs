/*
 * Tenant request and response shapes; the response extends the request with the id, active flag,
 * theme fields and creation time.
 */
namespace PribeVik.Application.Ten.Services.Dtos;

public class CreateTenantReqDto
{
    public string Name { get; set; }
    public string Code { get; set; }
    public string Domain { get; set; }
    public string Email { get; set; }
    public string Phone { get; set; }
    public string TimeZone { get; set; }
    public string Currency { get; set; }
    public string DateFormat { get; set; }
}

public class CreateTenantResDto : CreateTenantReqDto
{
    public long Id { get; set; }
    public bool IsActive { get; set; }
    public string PrimaryColor { get; set; }
    public string SecondaryColor { get; set; }
    public string LogoUrl { get; set; }
    public DateTime CreatedAt { get; set; }
}

public class GetTenantCodeResDto
{
    public long TenantId { get; set; }
    /// <summary>
    /// Generated codes look like TEN-0007 for id 7; an existing code is returned unchanged.
    /// </summary>
    public string Code { get; set; }
}
