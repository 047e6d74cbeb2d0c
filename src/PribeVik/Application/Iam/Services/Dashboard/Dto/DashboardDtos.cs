namespace PribeVik.Application.Iam.Services.Dashboard.Dto;

/// <summary>
/// InactiveUsers equals TotalUsers minus ActiveUsers. LastUpdated is the UTC time the counts were
/// computed.
/// </summary>
public class DashboardCountsDto
{
    public int TotalUsers { get; set; }
    public int ActiveUsers { get; set; }
    public int InactiveUsers { get; set; }
    public int TotalRoles { get; set; }
    public DateTime LastUpdated { get; set; }
}

public class RecentUserDto
{
    public long Id { get; set; }
    public string FullName { get; set; }
    public string Email { get; set; }
    public DateTime CreatedAt { get; set; }
}

public class RoleUserSplitDto
{
    public long RoleId { get; set; }
    public string RoleName { get; set; }
    public int UserCount { get; set; }
}
