/*
 * Tracks who is connected to the notification hub in a process-wide map keyed by SignalR
 * connection id. A connection adds its entry on connect and removes it on disconnect, and the
 * static accessors let other code read the map without a hub instance.
 */
using System.Collections.Concurrent;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.SignalR;
using PribeVik.Infrastructure.Identity;

namespace PribeVik.NotificationHub;

public class ConnectedUser
{
    public string ConnectionId { get; set; }
    public long UserId { get; set; }
    public long TenantId { get; set; }
    public string DisplayName { get; set; }
    public DateTime ConnectedAt { get; set; }
}

[Authorize]
public class SignalrHub : Hub
{
    /// <summary>
    /// Static because a hub object lives for a single call; the entries exist only in this
    /// process's memory.
    /// </summary>
    private static readonly ConcurrentDictionary<string, ConnectedUser> Connections = new();

    /// <summary>
    /// Returns the live dictionary rather than a copy, so callers see the current entries and can
    /// change them.
    /// </summary>
    public static ConcurrentDictionary<string, ConnectedUser> GetConnectedUsers() => Connections;

    /// <summary>
    /// A user with several connections has several entries; this returns whichever one the
    /// enumeration reaches first, or null if there is none.
    /// </summary>
    public static ConnectedUser GetUserConnectionInfo(long userId) => Connections.Values.FirstOrDefault(c => c.UserId == userId);

    // Claims come from Context.User: with long polling the hub runs outside the request that
    // IHttpContextAccessor (and so ICurrentUserService) would see.
    public override Task OnConnectedAsync()
    {
        // UserId and TenantId fall back to 0 when the identifier or the tenant claim is missing or
        // not a number.
        Connections[Context.ConnectionId] = new ConnectedUser
        {
            ConnectionId = Context.ConnectionId,
            UserId = long.TryParse(Context.UserIdentifier, out var userId) ? userId : 0,
            TenantId = long.TryParse(Context.User?.FindFirst(JwtTokenService.TenantIdClaim)?.Value, out var tenantId) ? tenantId : 0,
            DisplayName = Context.User?.Identity?.Name,
            ConnectedAt = DateTime.UtcNow
        };
        return base.OnConnectedAsync();
    }

    public override Task OnDisconnectedAsync(Exception exception)
    {
        Connections.TryRemove(Context.ConnectionId, out _);
        return base.OnDisconnectedAsync(exception);
    }
}
