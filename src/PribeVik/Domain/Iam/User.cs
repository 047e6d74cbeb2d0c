/*
 * User account that carries its own TenantId without deriving from TenantEntity, so only the
 * soft-delete query filter applies to it and not the tenant filter.
 */
using PribeVik.Domain.Common;

namespace PribeVik.Domain.Iam;

public class User : BaseEntity
{
    /// <summary>
    /// ApplicationDbContext uses this value as the tenant of the audit rows written for a user.
    /// </summary>
    public long TenantId { get; set; }
    public string FirstName { get; set; }
    public string LastName { get; set; }
    public string Email { get; set; }
    public string PhoneNumber { get; set; }
    public string PasswordHash { get; set; }
    public bool IsActive { get; set; }
    public bool EmailConfirmed { get; set; }
    public string EmailVerificationToken { get; set; }
    public string PasswordResetToken { get; set; }
    public DateTime? PasswordResetTokenExpiry { get; set; }
    public string ProfileImageUrl { get; set; }
    public DateTime? LastLoginAt { get; set; }
    public ICollection<UserRole> UserRoles { get; set; } = new List<UserRole>();
}
