/*
 * Tests tenant management, per-tenant configuration, SMTP settings, modules and screens, and
 * real-time notifications. InitializeAsync signs in before each test. The helpers return the whole
 * response, so callers read result, isSuccess or totalCount themselves. Some steps change tenant 1
 * and restore it within the same test, such as disabling it or setting SMTP settings. The SignalR
 * test connects through the in-memory test server handler, using the client's bearer header.
 */
using System.Net.Http.Json;
using System.Text.Json.Nodes;
using Microsoft.AspNetCore.SignalR.Client;

namespace PribeVik.Tests;

[Collection("api")]
public class TenTests(ApiFactory factory) : IAsyncLifetime
{
    private HttpClient c;
    public async Task InitializeAsync() => c = await factory.SignInAsync();
    public Task DisposeAsync() => Task.CompletedTask;
    private Task<JsonNode> Get(string u) => c.GetAsync("api/ten/" + u).Json();
    private Task<JsonNode> Post(string u, object b = null) => c.PostAsJsonAsync("api/ten/" + u, b).Json();
    private Task<JsonNode> Put(string u, object b) => c.PutAsJsonAsync("api/ten/" + u, b).Json();
    private Task<JsonNode> Del(string u) => c.DeleteAsync("api/ten/" + u).Json();

    private const string Cfg = "tenant-configurations/";
    private static string U() => Guid.NewGuid().ToString("N")[..10];
    private static bool Ok(JsonNode n) => (bool)n["isSuccess"];
    private async Task<long> NewTenant(string domain) => (long)(await Post("tenants", new { name = "T", domain }))["result"]["id"];

    [Fact]
    public async Task Tenants()
    {
        var d = U();
        var id = await NewTenant(d);
        Assert.False(Ok(await Post("tenants", new { name = "x", domain = d })));
        var code = (string)(await Get($"tenants/{id}/tenant-code"))["result"]["code"];
        // A tenant code is TEN- followed by the id padded to four digits: for example, id 7 gives
        // TEN-0007.
        Assert.Equal($"TEN-{id:D4}", code);
        Assert.Equal(id, (long)(await Get($"tenants/code/{code}"))["result"]["id"]);
        Assert.Equal(id, (long)(await Get($"tenants/domain/{d}"))["result"]["id"]);
        await Put($"tenants/{id}", new { name = "New", domain = d, code });
        await Post($"tenants/{id}/deactivate");
        Assert.False((bool)(await Get($"tenants/{id}"))["result"]["isActive"]);
        await Post($"tenants/{id}/activate");
        Assert.Contains((await Get("tenants"))["result"].AsArray(), t => (long)t["id"] == id && (string)t["name"] == "New" && (bool)t["isActive"]);
        // Tenant 1 can't be deleted.
        Assert.False(Ok(await Del("tenants/1")));
        await Del($"tenants/{id}");
        // Once the tenant is deleted, the startup lookup by its domain fails.
        Assert.False(Ok(await Get($"{Cfg}startup/domain/{d}")));
    }

    [Fact]
    public async Task Configuration()
    {
        var d = U();
        var id = await NewTenant(d);
        await Put($"{Cfg}tenant/{id}", new { name = "Cfg", currency = "PKR" });
        Assert.Equal("PKR", (string)(await Get($"{Cfg}tenant/{id}"))["result"]["currency"]);
        // An anonymous client reads the startup configuration and attempts the logins below.
        var anon = factory.CreateClient();
        Assert.Equal(id, (long)(await anon.GetAsync($"api/ten/{Cfg}startup/domain/{d}").Json())["result"]["tenantId"]);
        await Put($"{Cfg}theme-configuration", new { primaryColor = "#222222" });
        Assert.Equal("#222222", (string)(await Get($"{Cfg}theme-configuration/1"))["result"]["primaryColor"]);
        Task<JsonNode> Login() => anon.PostAsJsonAsync("api/iam/users/authenticate", new { email = ApiFactory.AdminEmail, password = ApiFactory.AdminPassword }).Json();
        // Tenant 1 is re-enabled before the refused login is asserted, so a failed assertion can't
        // leave it disabled for other tests.
        await Post($"{Cfg}tenant/1/disable");
        var off = await Login();
        await Post($"{Cfg}tenant/1/enable");
        Assert.False(Ok(off));
        Assert.True(Ok(await Login()));
    }

    [Fact]
    public async Task SmtpSettings()
    {
        using var sink = new SmtpSink();
        // Points tenant 1's mail at the sink. The finally block clears the settings with an empty
        // body even if the request throws.
        await Put($"{Cfg}tenant/1/smtp-settings", new { smtpHost = "127.0.0.1", smtpPort = sink.Port, smtpFromEmail = "ten@t.local" });
        try { await c.PostAsJsonAsync("api/iam/users/forgot-password", new { email = ApiFactory.AdminEmail }); }
        finally { await Put($"{Cfg}tenant/1/smtp-settings", new { }); }
        // The forgot-password mail must reach the sink with the configured sender address.
        Assert.Contains(sink.Messages, m => m.Contains("ten@t.local"));
    }

    [Fact]
    public async Task ModulesAndScreens()
    {
        var code = U();
        var m = (long)(await Post("modules", new { name = "M", code, isActive = true }))["result"]["id"];
        Assert.False(Ok(await Post("modules", new { name = "M", code })));
        var s = (long)(await Post("screens", new { moduleId = m, name = "S", code = U(), isActive = true }))["result"]["id"];
        // A module that still has a screen can't be deleted until the screen is removed.
        Assert.False(Ok(await Del($"modules/{m}")));
        var id = await NewTenant(U());
        await Put($"{Cfg}tenant/{id}/modules", new { moduleId = m, isEnabled = false });
        await Put($"{Cfg}tenant/{id}/screens", new { screenId = s, isEnabled = false });
        // Reads a tenant's module or screen list and picks the single row whose id matches. For
        // example, k = screen reads screens and matches on screenId.
        async Task<bool> On(long t, string k, long x) => (bool)(await Get($"{Cfg}tenant/{t}/{k}s"))["result"].AsArray().Single(r => (long)r[k + "Id"] == x)["isEnabled"];
        Assert.False(await On(id, "module", m));
        Assert.False(await On(id, "screen", s));
        // Disabling the module for the new tenant leaves it enabled for tenant 1.
        Assert.True(await On(1, "module", m));
        await Put($"modules/{m}", new { name = "Mod2", code });
        await Put($"screens/{s}", new { moduleId = m, name = "Scr2", code = U() });
        Assert.Equal(1, (int)(await Get($"modules?keyword={code}"))["result"]["totalCount"]);
        var scr = (await Get($"screens/{s}"))["result"];
        Assert.Equal("Scr2", (string)scr["name"]);
        Assert.Equal("Mod2", (string)scr["moduleName"]);
        await Del($"screens/{s}");
        Assert.True(Ok(await Del($"modules/{m}")));
    }

    [Fact]
    public async Task Notifications()
    {
        await using var hub = new HubConnectionBuilder().WithUrl("http://localhost/hubs/notifications", o =>
        {
            // Routes the hub's HTTP traffic through the in-memory test server and copies the
            // client's bearer header as text.
            o.HttpMessageHandlerFactory = _ => factory.Server.CreateHandler();
            o.Headers["Authorization"] = "" + c.DefaultRequestHeaders.Authorization;
        }).Build();
        var pushed = new TaskCompletionSource<JsonNode>();
        // TrySetResult keeps the first pushed notification and ignores any later ones.
        hub.On<JsonNode>("notificationReceived", p => pushed.TrySetResult(p));
        await hub.StartAsync();
        var title = U();
        var nid = (string)(await Post("notifications", new { recipientUserId = 1, title }))["result"]["notificationId"];
        // Waits up to 15 seconds for the push that carries the new title.
        Assert.Equal(title, (string)(await pushed.Task.WaitAsync(TimeSpan.FromSeconds(15)))["title"]);
        Assert.Contains((await Get("notifications?isRead=false&pageSize=100"))["result"]["items"].AsArray(), x => (string)x["notificationId"] == nid);
        Assert.True(Ok(await Post($"notifications/{nid}/read")));
        // Marking an unknown notification id as read fails.
        Assert.False(Ok(await Post($"notifications/{U()}/read")));
        await Post("notifications", new { recipientUserId = 1, title });
        Assert.True(Ok(await Post("notifications/mark-all-read")));
        // After mark-all-read, no unread notifications remain for the signed-in user.
        Assert.Equal(0, (int)(await Get("notifications?isRead=false"))["result"]["totalCount"]);
    }
}
