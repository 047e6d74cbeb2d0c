using System.Diagnostics;
using System.Net;
using System.Net.Http.Json;
using System.Net.Sockets;
using System.Text.Json;
using System.Text.Json.Nodes;
using Microsoft.AspNetCore.Hosting;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using PribeVik.Domain.Iam;
using PribeVik.Domain.Ten;
using PribeVik.Infrastructure.Persistence;

namespace PribeVik.Tests;

[Collection("api")]
public class IamTests(ApiFactory factory)
{
    private static string Uid() => Guid.NewGuid().ToString("N")[..10];
    private static bool Ok(JsonNode n) => (bool)n["isSuccess"];
    private static async Task<JsonArray> Items(HttpClient c, string url) => (await c.GetAsync(url).Json())["result"]["items"].AsArray();

    private async Task<T> Db<T>(Func<ApplicationDbContext, Task<T>> f)
    {
        using var scope = factory.Services.CreateScope();
        return await f(scope.ServiceProvider.GetRequiredService<ApplicationDbContext>());
    }

    private static async Task<long> AdminRoleId(HttpClient c) =>
        (long)(await Items(c, "api/iam/roles?keyword=Admin&pageSize=100")).First(r => (string)r["name"] == "Admin")["id"];

    [Fact]
    public async Task Roles()
    {
        var c = await factory.SignInAsync();
        var name = "Role-" + Uid();
        Assert.True(Ok(await c.PostAsJsonAsync("api/iam/roles", new { name, description = "d" }).Json()));
        Assert.False(Ok(await c.PostAsJsonAsync("api/iam/roles", new { name }).Json()));
        var role = (await Items(c, $"api/iam/roles?keyword={name}")).Single();
        Assert.Equal(0, (int)role["userCount"]);
        var id = (long)role["id"];
        async Task<bool> InLookups() => (await c.GetAsync("api/iam/roles/lookups").Json())["result"].AsArray().Any(r => (long)r["id"] == id);
        Assert.True(await InLookups());
        Assert.True(Ok(await c.PutAsync($"api/iam/roles/{id}/activate-deactivate", null).Json()));
        Assert.False(await InLookups());
        Assert.False(Ok(await c.DeleteAsync($"api/iam/roles/{await AdminRoleId(c)}").Json()));
        Assert.True(Ok(await c.DeleteAsync($"api/iam/roles/{id}").Json()));
    }

    [Fact]
    public async Task RoleScreenPermissions()
    {
        var c = await factory.SignInAsync();
        var screen = new Screen { Name = "Screen-" + Uid(), Module = new Module { Name = "Module-" + Uid() } };
        var screenId = await Db(async db => { db.Screens.Add(screen); await db.SaveChangesAsync(); return screen.Id; });
        var roleId = await AdminRoleId(c);
        const string url = "api/iam/role-screen-permissions";
        var created = await c.PostAsJsonAsync(url, new { roleId, screenId, canView = true }).Json();
        Assert.Equal("Admin", (string)created["result"]["roleName"]);
        var id = (long)created["result"]["id"];
        Assert.False(Ok(await c.PostAsJsonAsync(url, new { roleId, screenId }).Json()));
        Assert.True(Ok(await c.PutAsJsonAsync($"{url}/{id}", new { roleId, screenId, canEdit = true }).Json()));
        Assert.True(Ok(await c.PatchAsJsonAsync($"{url}/{id}/can-export", new { value = true }).Json()));
        var got = (await c.GetAsync($"{url}/{id}").Json())["result"];
        Assert.Equal((false, true, true), ((bool)got["canView"], (bool)got["canEdit"], (bool)got["canExport"]));
        Assert.Equal(id, (long)(await Items(c, $"{url}?keyword={screen.Name}")).Single()["id"]);
        Assert.True(Ok(await c.DeleteAsync($"{url}/{id}").Json()));
        Assert.False(Ok(await c.GetAsync($"{url}/{id}").Json()));
    }

    [Fact]
    public async Task AuditLog()
    {
        var c = await factory.SignInAsync();
        var name = "Audited-" + Uid();
        await c.PostAsJsonAsync("api/iam/roles", new { name });
        var rows = await Items(c, "api/iam/audit-log?entityName=Role&action=Created&pageSize=100");
        Assert.Contains(rows, r => ((string)r["changes"]).Contains(name));
    }

    [Fact]
    public async Task Dashboard()
    {
        var c = await factory.SignInAsync();
        var counts = (await c.GetAsync("api/iam/dashboard/counts").Json())["result"];
        Assert.True((int)counts["totalUsers"] >= 1 && (int)counts["totalRoles"] >= 1);
        Assert.Single(await Items(c, "api/iam/dashboard/recent-users?count=1"));
        Assert.Equal(2, (await Items(c, "api/iam/dashboard/audit-logs?count=2")).Count);
        var split = (await c.GetAsync("api/iam/dashboard/role-users-split").Json())["result"].AsArray();
        Assert.Contains(split, r => (string)r["roleName"] == "Admin" && (int)r["userCount"] >= 1);
        Assert.Equal((int)counts["totalUsers"], (int)(await c.GetAsync("api/iam/dashboard").Json())["result"]["totalUsers"]);
        Assert.True(Ok(await c.GetAsync("api/iam/dashboard/overview").Json()));
    }

    [Fact]
    public async Task TenantSwitch()
    {
        var c = await factory.SignInAsync();
        var tenantId = await Db(async db =>
        {
            var tenant = new Tenant { Name = "Other", Domain = Uid() + ".test", IsActive = true };
            var adminId = await db.Users.Where(u => u.Email == ApiFactory.AdminEmail).MinAsync(u => u.Id);
            db.UserTenantAccesses.Add(new UserTenantAccess { UserId = adminId, Tenant = tenant });
            await db.SaveChangesAsync();
            return tenant.Id;
        });
        Assert.Contains(tenantId, (await c.GetAsync("api/iam/tenant-switch/accessible-tenants").Json())["result"].AsArray().Select(t => (long)t));
        Assert.True((bool)(await c.GetAsync($"api/iam/tenant-switch/can-switch/{tenantId}").Json())["result"]);
        Assert.False((bool)(await c.GetAsync("api/iam/tenant-switch/can-switch/-1").Json())["result"]);
        Assert.False(Ok(await c.PostAsync("api/iam/tenant-switch/switch/-1", null).Json()));
        var token = (string)(await c.PostAsync($"api/iam/tenant-switch/switch/{tenantId}", null).Json())["result"];
        Assert.NotEqual(0, (int)(await c.GetAsync("api/iam/roles").Json())["result"]["totalCount"]);
        c.DefaultRequestHeaders.Authorization = new("Bearer", token);
        Assert.Equal(0, (int)(await c.GetAsync("api/iam/roles").Json())["result"]["totalCount"]);
    }

    [Fact]
    public async Task ExternalSignIn()
    {
        var root = new DirectoryInfo(AppContext.BaseDirectory);
        while (!Directory.Exists(Path.Combine(root.FullName, "stubs"))) root = root.Parent;
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        var port = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        using var stub = Process.Start(new ProcessStartInfo("python3", $"{root.FullName}/stubs/external_auth_stub.py {port}") { RedirectStandardOutput = true });
        try
        {
            await stub.StandardOutput.ReadLineAsync();
            var url = $"http://127.0.0.1:{port}";
            using var app = factory.WithWebHostBuilder(b => b.UseSetting("ExternalAuth:Google", url + "/tokeninfo")
                .UseSetting("ExternalAuth:Facebook", url + "/me").UseSetting("ExternalAuth:Microsoft", url + "/v1.0/me"));
            var c = app.CreateClient();
            Task<JsonNode> SignIn(string provider, string token, string domain = "localhost") =>
                c.PostAsJsonAsync($"api/external-auth/{provider}", new { token, domain }).Json();
            static string Token(string id, string email) =>
                Convert.ToBase64String(JsonSerializer.SerializeToUtf8Bytes(new { id, email })).TrimEnd('=').Replace('+', '-').Replace('/', '_');

            var google = await SignIn("google", Token(Uid(), ApiFactory.AdminEmail));
            Assert.False(string.IsNullOrEmpty((string)google["result"]["token"]));
            Assert.True(Ok(await SignIn("microsoft", Token(Uid(), ApiFactory.AdminEmail))));
            Assert.False(Ok(await SignIn("facebook", Token(Uid(), "nobody@nowhere.test"))));
            Assert.False(Ok(await SignIn("microsoft", "not-a-token")));
            Assert.False(Ok(await SignIn("google", Token(Uid(), ApiFactory.AdminEmail), "unknown.test")));

            c.DefaultRequestHeaders.Authorization = new("Bearer", (string)google["result"]["token"]);
            var request = new { userId = (long)google["result"]["userId"], provider = "Facebook", providerId = Uid() };
            Assert.True(Ok(await c.PostAsJsonAsync("api/external-auth/link", request).Json()));
            Assert.False(Ok(await c.PostAsJsonAsync("api/external-auth/link", request).Json()));
            Assert.True(Ok(await SignIn("facebook", Token(request.providerId, "other@nowhere.test"))));
            Assert.True(Ok(await c.PostAsJsonAsync("api/external-auth/unlink", request).Json()));
            Assert.False(Ok(await c.PostAsJsonAsync("api/external-auth/unlink", request).Json()));
        }
        finally
        {
            stub.Kill(true);
        }
    }
}
