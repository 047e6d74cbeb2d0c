using System.Net.Http.Json;
using System.Text.Json;
using System.Text.Json.Nodes;
using Microsoft.AspNetCore.Identity;
using Microsoft.AspNetCore.SignalR.Client;
using Microsoft.Extensions.DependencyInjection;
using PribeVik.Domain.Iam;
using PribeVik.Infrastructure.Persistence;

namespace PribeVik.Tests;

[Collection("api")]
public class TenTests(ApiFactory factory) : IAsyncLifetime
{
    private HttpClient c;
    public async Task InitializeAsync() => c = await factory.SignInAsync();
    public Task DisposeAsync() => Task.CompletedTask;
    private Task<JsonNode> Get(string u) => c.GetAsync(u).Json();
    private Task<JsonNode> Post(string u, object b = null) => c.PostAsJsonAsync(u, b).Json();
    private Task<JsonNode> Put(string u, object b) => c.PutAsJsonAsync(u, b).Json();
    private Task<JsonNode> Del(string u) => c.DeleteAsync(u).Json();

    private const string Cfg = "api/ten/tenant-configurations/";
    private static string U() => Guid.NewGuid().ToString("N")[..10];
    private static bool Ok(JsonNode n) => (bool)n["isSuccess"];

    private async Task<long> NewTenant(string domain) => (long)(await Post("api/ten/tenants", new { name = "T", domain }))["result"]["id"];

    [Fact]
    public async Task Tenants()
    {
        var d = U();
        var id = await NewTenant(d);
        Assert.False(Ok(await Post("api/ten/tenants", new { name = "x", domain = d })));
        var code = (string)(await Get($"api/ten/tenants/{id}/tenant-code"))["result"]["code"];
        Assert.Equal($"TEN-{id:D4}", code);
        Assert.Equal(id, (long)(await Get($"api/ten/tenants/code/{code}"))["result"]["id"]);
        Assert.Equal(id, (long)(await Get($"api/ten/tenants/domain/{d}"))["result"]["id"]);
        Assert.True(Ok(await Put($"api/ten/tenants/{id}", new { name = "Renamed", domain = d, code })));
        await Post($"api/ten/tenants/{id}/deactivate");
        var got = (await Get($"api/ten/tenants/{id}"))["result"];
        Assert.Equal("Renamed", (string)got["name"]);
        Assert.False((bool)got["isActive"]);
        Assert.True(Ok(await Post($"api/ten/tenants/{id}/activate")));
        Assert.Contains((await Get("api/ten/tenants"))["result"].AsArray(), t => (long)t["id"] == id);
        Assert.False(Ok(await Del("api/ten/tenants/1")));
        Assert.True(Ok(await Del($"api/ten/tenants/{id}")));
        Assert.False(Ok(await Get($"api/ten/tenants/{id}")));
    }

    [Fact]
    public async Task ConfigurationStartupAndTenantStatus()
    {
        var d = U();
        var id = await NewTenant(d);
        var cfg = await Put($"{Cfg}tenant/{id}", new { name = "Cfg", timeZone = "UTC", currency = "PKR", dateFormat = "dd/MM/yyyy" });
        Assert.Equal("PKR", (string)cfg["result"]["currency"]);
        Assert.Equal("Cfg", (string)(await Get($"{Cfg}tenant/{id}"))["result"]["name"]);
        var anon = factory.CreateClient();
        var info = await anon.GetAsync($"{Cfg}startup/domain/{d}").Json();
        Assert.Equal(id, (long)info["result"]["tenantId"]);
        Assert.False(Ok(await anon.GetAsync($"{Cfg}startup/domain/{U()}").Json()));

        var email = U() + "@t.local";
        using (var scope = factory.Services.CreateScope())
        {
            var db = scope.ServiceProvider.GetRequiredService<ApplicationDbContext>();
            var user = new User { TenantId = id, FirstName = "T", LastName = "U", Email = email, IsActive = true, EmailConfirmed = true };
            user.PasswordHash = new PasswordHasher<User>().HashPassword(user, "Pass@123");
            db.Users.Add(user);
            await db.SaveChangesAsync();
        }
        Task<JsonNode> Login() => anon.PostAsJsonAsync("api/iam/users/authenticate", new { email, password = "Pass@123" }).Json();
        Assert.True(Ok(await Post($"{Cfg}tenant/{id}/disable")));
        Assert.False(Ok(await Login()));
        Assert.True(Ok(await Post($"{Cfg}tenant/{id}/enable")));
        Assert.True(Ok(await Login()));
    }

    [Fact]
    public async Task TenantModulesAndScreens()
    {
        var id = await NewTenant(U());
        var m = (long)(await Post("api/ten/modules", new { name = "M", code = U(), isActive = true }))["result"]["id"];
        var s = (long)(await Post("api/ten/screens", new { moduleId = m, name = "S", code = U(), isActive = true }))["result"]["id"];
        await Put($"{Cfg}tenant/{id}/modules", new { moduleId = m, isEnabled = false });
        await Put($"{Cfg}tenant/{id}/screens", new { screenId = s, isEnabled = false });
        async Task<bool> On(long t, string kind, long x) => (bool)(await Get($"{Cfg}tenant/{t}/{kind}s"))["result"].AsArray().Single(r => (long)r[kind + "Id"] == x)["isEnabled"];
        Assert.False(await On(id, "module", m));
        Assert.False(await On(id, "screen", s));
        Assert.True(await On(1, "module", m));
    }

    [Fact]
    public async Task Theme()
    {
        var id = await NewTenant(U());
        await Put($"{Cfg}theme-configuration/{id}", new { primaryColor = "#111111" });
        Assert.Equal("#111111", (string)(await Get($"{Cfg}theme-configuration/{id}"))["result"]["primaryColor"]);
        var own = await Put($"{Cfg}theme-configuration", new { primaryColor = "#222222" });
        Assert.Equal(1, (long)own["result"]["tenantId"]);
        Assert.Equal("#222222", (string)(await Get($"{Cfg}theme-configuration"))["result"]["primaryColor"]);
    }

    [Fact]
    public async Task SmtpSettingsCarryUsersEmails()
    {
        using var sink = new SmtpSink();
        await Put($"{Cfg}tenant/1/smtp-settings", new { smtpHost = "127.0.0.1", smtpPort = sink.Port, smtpFromEmail = "ten@t.local" });
        try
        {
            var anon = factory.CreateClient();
            anon.DefaultRequestHeaders.Add("X-Tenant-Id", "1");
            await anon.PostAsJsonAsync("api/iam/users/forgot-password", new { email = ApiFactory.AdminEmail });
            Assert.Contains(sink.Messages, msg => msg.Contains("ten@t.local"));
        }
        finally
        {
            await Put($"{Cfg}tenant/1/smtp-settings", new { });
        }
    }

    [Fact]
    public async Task ModulesAndScreensCrud()
    {
        var code = U();
        var m = (long)(await Post("api/ten/modules", new { name = "Mod", code }))["result"]["id"];
        Assert.False(Ok(await Post("api/ten/modules", new { name = "Dup", code })));
        Assert.True(Ok(await Put($"api/ten/modules/{m}", new { name = "Mod2", code })));
        Assert.Equal("Mod2", (string)(await Get($"api/ten/modules/{m}"))["result"]["name"]);
        Assert.Equal(1, (int)(await Get($"api/ten/modules?keyword={code}"))["result"]["totalCount"]);
        var s = (long)(await Post("api/ten/screens", new { moduleId = m, name = "Scr", code = U() }))["result"]["id"];
        Assert.False(Ok(await Del($"api/ten/modules/{m}")));
        var list = await Get($"api/ten/screens?moduleId={m}");
        Assert.Equal("Mod2", (string)list["result"]["items"][0]["moduleName"]);
        Assert.True(Ok(await Put($"api/ten/screens/{s}", new { moduleId = m, name = "Scr2", code = U() })));
        Assert.Equal("Scr2", (string)(await Get($"api/ten/screens/{s}"))["result"]["name"]);
        Assert.True(Ok(await Del($"api/ten/screens/{s}")));
        Assert.True(Ok(await Del($"api/ten/modules/{m}")));
    }

    [Fact]
    public async Task Notifications()
    {
        var token = c.DefaultRequestHeaders.Authorization.Parameter;
        await using var hub = new HubConnectionBuilder().WithUrl(new Uri(factory.Server.BaseAddress, "hubs/notifications"), o =>
        {
            o.HttpMessageHandlerFactory = _ => factory.Server.CreateHandler();
            o.AccessTokenProvider = () => Task.FromResult(token);
            o.Transports = Microsoft.AspNetCore.Http.Connections.HttpTransportType.LongPolling;
        }).Build();
        var pushed = new TaskCompletionSource<JsonElement>();
        hub.On<JsonElement>("notificationReceived", p => pushed.TrySetResult(p));
        await hub.StartAsync();
        var title = U();
        var n = await Post("api/ten/notifications", new { recipientUserId = 1, title, message = "Hi", priority = "High" });
        var payload = await pushed.Task.WaitAsync(TimeSpan.FromSeconds(15));
        Assert.Equal(title, payload.GetProperty("title").GetString());
        var nid = (string)n["result"]["notificationId"];
        Assert.Equal(nid, payload.GetProperty("notificationId").GetString());

        Assert.Contains((await Get("api/ten/notifications?isRead=false&pageSize=100"))["result"]["items"].AsArray(), x => (string)x["notificationId"] == nid);
        Assert.True(Ok(await Post($"api/ten/notifications/{nid}/read")));
        Assert.False(Ok(await Post($"api/ten/notifications/{U()}/read")));
        await Post("api/ten/notifications", new { recipientUserId = 1, title });
        Assert.True(Ok(await Post("api/ten/notifications/mark-all-read")));
        Assert.Equal(0, (int)(await Get("api/ten/notifications?isRead=false"))["result"]["totalCount"]);
    }
}
