/*
 * Audit row that ApplicationDbContext.SaveChangesAsync writes for each created, updated or deleted
 * entity, with the values stored as JSON.
 */
using PribeVik.Domain.Common;

namespace PribeVik.Domain.Iam;

public class AuditLog : TenantEntity
{
    public string EntityName { get; set; }
    public long EntityId { get; set; }
    public string Action { get; set; }
    public string Changes { get; set; }
    public long? UserId { get; set; }
    public DateTime Timestamp { get; set; }
}
