using System.Collections.Concurrent;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.SignalR;
using PribeVik.Application.Iam.Interfaces;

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
public class SignalrHub(ICurrentUserService currentUser) : Hub
{
    private static readonly ConcurrentDictionary<string, ConnectedUser> Connections = new();

    public static ConcurrentDictionary<string, ConnectedUser> GetConnectedUsers() => Connections;

    public static ConnectedUser GetUserConnectionInfo(long userId) => Connections.Values.FirstOrDefault(c => c.UserId == userId);

    public override Task OnConnectedAsync()
    {
        Connections[Context.ConnectionId] = new ConnectedUser
        {
            ConnectionId = Context.ConnectionId,
            UserId = currentUser.UserId,
            TenantId = currentUser.TenantId,
            DisplayName = currentUser.FullName,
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
