/*
 * Turns a Screen on or off for a TenantId; a delete of the Screen cascades to it on the client
 * side.
 */
using PribeVik.Domain.Common;

namespace PribeVik.Domain.Ten;

public class TenantScreen : BaseEntity
{
    public long TenantId { get; set; }
    public long ScreenId { get; set; }
    public Screen Screen { get; set; }
    public bool IsEnabled { get; set; }
}
