using System.Collections.Concurrent;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.SignalR;
using System.Security.Claims;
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
    private static readonly ConcurrentDictionary<string, ConnectedUser> Connections = new();

    public static ConcurrentDictionary<string, ConnectedUser> GetConnectedUsers() => Connections;

    public static ConnectedUser GetUserConnectionInfo(long userId) => Connections.Values.FirstOrDefault(c => c.UserId == userId);

    // Claims come from the connection: IHttpContextAccessor has no request here under long polling.
    public override Task OnConnectedAsync()
    {
        var user = Context.User;
        Connections[Context.ConnectionId] = new ConnectedUser
        {
            ConnectionId = Context.ConnectionId,
            UserId = long.TryParse(Context.UserIdentifier, out var userId) ? userId : 0,
            TenantId = long.TryParse(user?.FindFirstValue(JwtTokenService.TenantIdClaim), out var tenantId) ? tenantId : 0,
            DisplayName = user?.FindFirstValue(ClaimTypes.Name),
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
