/*
 * Turns a Module on or off for a TenantId; a delete of the Module cascades to it on the client
 * side.
 */
using PribeVik.Domain.Common;

namespace PribeVik.Domain.Ten;

public class TenantModule : BaseEntity
{
    public long TenantId { get; set; }
    public long ModuleId { get; set; }
    public Module Module { get; set; }
    public bool IsEnabled { get; set; }
}
