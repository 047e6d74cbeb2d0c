/*
 * Id, creation and update stamps and an IsDeleted flag shared by entities; TenantEntity adds the
 * owning tenant's id.
 */
namespace PribeVik.Domain.Common;

public abstract class BaseEntity
{
    public long Id { get; set; }
    public DateTime CreatedAt { get; set; }
    public long? CreatedBy { get; set; }
    public DateTime? UpdatedAt { get; set; }
    public long? UpdatedBy { get; set; }
    public bool IsDeleted { get; set; }
}

public abstract class TenantEntity : BaseEntity
{
    public long TenantId { get; set; }
}
