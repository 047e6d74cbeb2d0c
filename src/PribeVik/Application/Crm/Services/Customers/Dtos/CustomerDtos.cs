/*
 * Request and response shapes for customers, including the optional profile image upload and the
 * report request that reuses the list filters.
 */
using PribeVik.Common.Models;
using PribeVik.Domain.Crm;

namespace PribeVik.Application.Crm.Services.Customers.Dtos;

public class CreateCustomerReqDto
{
    public string FirstName { get; set; }
    public string MiddleName { get; set; }
    public string LastName { get; set; }
    public string CNIC { get; set; }
    public string Email { get; set; }
    public string Phone { get; set; }
    public CustomerType CustomerType { get; set; }
    public DateTime? DateOfBirth { get; set; }
    public bool IsActive { get; set; }
    /// <summary>
    /// Optional; when present CustomerService stores it in the customers folder and sets
    /// ProfileImageUrl.
    /// </summary>
    public IFormFile ProfileImage { get; set; }
}

public class UpdateCustomerReqDto : CreateCustomerReqDto;

public class CreateCustomerResDto
{
    public long Id { get; set; }
}

/// <summary>
/// Used both for list pages and for report rows, so its properties are the report's columns.
/// </summary>
public class GetCustomerListResDto
{
    public long Id { get; set; }
    public string FirstName { get; set; }
    public string MiddleName { get; set; }
    public string LastName { get; set; }
    public string CNIC { get; set; }
    public string Email { get; set; }
    public string Phone { get; set; }
    public CustomerType CustomerType { get; set; }
    public DateTime? DateOfBirth { get; set; }
    public string ProfileImageUrl { get; set; }
    public bool IsActive { get; set; }
    public DateTime CreatedAt { get; set; }
}

public class GetCustomerResDto : GetCustomerListResDto;

public class GetCustomerListReqDto : PagedRequestDto
{
    /// <summary>
    /// Null means any customer type.
    /// </summary>
    public CustomerType? CustomerType { get; set; }
}

public class CustomerReportRequestDto : GetCustomerListReqDto
{
    /// <summary>
    /// Passed unchanged to ReportGenerator.
    /// </summary>
    public string Format { get; set; }
}
