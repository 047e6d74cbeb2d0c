/*
 * Covers identity endpoints: roles and the audit log, role screen permissions, dashboard figures,
 * tenant switching, and external sign-in for three providers against a local Python stub. Each
 * test signs in and stores the client in c before any helper runs, because Post and Get read that
 * field. Get returns the result node and Items returns its items array. The external sign-in test
 * builds its client from a host whose provider endpoints point at the stub, and kills the stub's
 * process tree in finally even when an assertion fails.
 */
using System.Diagnostics;
using System.Net;
using System.Net.Http.Json;
using System.Text.Json;
using System.Text.Json.Nodes;
using Microsoft.AspNetCore.Hosting;

namespace PribeVik.Tests;

[Collection("api")]
public class IamTests(ApiFactory factory)
{
    /// <summary>
    /// Base route for role screen permissions. Helpers use it without the api prefix; raw client
    /// calls add the prefix themselves.
    /// </summary>
    private const string Rsp = "iam/role-screen-permissions";
    private HttpClient c;
    private static string Uid() => Guid.NewGuid().ToString("N")[..10];
    private static bool Ok(JsonNode n) => (bool)n["isSuccess"];
    private Task<JsonNode> Post(string url, object body) => c.PostAsJsonAsync("api/" + url, body).Json();
    private async Task<JsonNode> Get(string url) => (await c.GetAsync("api/" + url).Json())["result"];
    private async Task<JsonArray> Items(string url) => (await Get(url))["items"].AsArray();
    private async Task<JsonArray> RoleLookups() => (await Get("iam/roles/lookups")).AsArray();

    [Fact]
    public async Task Roles_AuditLog()
    {
        c = await factory.SignInAsync();
        var name = Uid();
        await Post("iam/roles", new { name });
        Assert.False(Ok(await Post("iam/roles", new { name })));
        // Asks for up to 100 created-role entries, and the new role's name must appear in one
        // entry's changes text.
        Assert.Contains(await Items("iam/audit-log?entityName=Role&action=Created&pageSize=100"), r => ((string)r["changes"]).Contains(name));
        var role = (await Items("iam/roles?keyword=" + name)).Single();
        Assert.Equal(0, (int)role["userCount"]);
        // Toggles the active state with an empty PUT, after which the inactive role must drop out
        // of the lookups.
        await c.PutAsync($"api/iam/roles/{role["id"]}/activate-deactivate", null);
        Assert.DoesNotContain(await RoleLookups(), r => (string)r["name"] == name);
        var admin = (await RoleLookups()).First(r => (string)r["name"] == "Admin")["id"];
        // The Admin role can't be deleted, while the new role with zero users can.
        Assert.False(Ok(await c.DeleteAsync($"api/iam/roles/{admin}").Json()));
        Assert.True(Ok(await c.DeleteAsync($"api/iam/roles/{role["id"]}").Json()));
    }

    [Fact]
    public async Task RoleScreenPermissions()
    {
        c = await factory.SignInAsync();
        var code = Uid();
        var moduleId = (await Post("ten/modules", new { name = "M", code }))["result"]["id"];
        var screenId = (await Post("ten/screens", new { moduleId, name = code, code }))["result"]["id"];
        var roleId = (await RoleLookups()).First(r => (string)r["name"] == "Admin")["id"];
        // The first grant sets only canView; a second grant for the same role and screen is
        // refused as a duplicate.
        var id = (long)(await Post(Rsp, new { roleId, screenId, canView = true }))["result"]["id"];
        Assert.False(Ok(await Post(Rsp, new { roleId, screenId })));
        var url = $"api/{Rsp}/{id}";
        // The PUT replaces all flags, so canView becomes false and canEdit true; the PATCH then
        // sets only canExport.
        await c.PutAsJsonAsync(url, new { roleId, screenId, canEdit = true });
        await c.PatchAsJsonAsync(url + "/can-export", new { value = true });
        var p = await Get($"{Rsp}/{id}");
        Assert.Equal(("Admin", false, true, true), ((string)p["roleName"], (bool)p["canView"], (bool)p["canEdit"], (bool)p["canExport"]));
        // Searching by the screen code must find exactly this permission.
        Assert.Equal(id, (long)(await Items($"{Rsp}?keyword={code}")).Single()["id"]);
        await c.DeleteAsync(url);
        Assert.False(Ok(await c.GetAsync(url).Json()));
    }

    [Fact]
    public async Task Dashboard()
    {
        c = await factory.SignInAsync();
        var counts = await Get("iam/dashboard/counts");
        // At least one role must exist, and the counts endpoint and the full dashboard must agree
        // on total users.
        Assert.True((int)counts["totalRoles"] > 0);
        Assert.Equal((int)counts["totalUsers"], (int)(await Get("iam/dashboard"))["totalUsers"]);
        // The count parameter sizes each list: one recent user and exactly two audit entries.
        Assert.Single(await Items("iam/dashboard/recent-users?count=1"));
        Assert.Equal(2, (await Items("iam/dashboard/audit-logs?count=2")).Count);
        Assert.Contains((await Get("iam/dashboard/role-users-split")).AsArray(), r => (string)r["roleName"] == "Admin" && (int)r["userCount"] > 0);
        Assert.NotNull(await Get("iam/dashboard/overview"));
    }

    [Fact]
    public async Task TenantSwitch()
    {
        c = await factory.SignInAsync();
        // its creator gets access
        var id = (long)(await Post("ten/tenants", new { name = "Other", domain = Uid() }))["result"]["id"];
        Assert.Contains(id, (await Get("iam/tenant-switch/accessible-tenants")).AsArray().Select(t => (long)t));
        Assert.True((bool)await Get($"iam/tenant-switch/can-switch/{id}"));
        // Switching to id -1 fails. Switching to the new tenant returns a token that replaces the
        // client's bearer header.
        Assert.False(Ok(await Post("iam/tenant-switch/switch/-1", null)));
        c.DefaultRequestHeaders.Authorization = new("Bearer", (string)(await Post($"iam/tenant-switch/switch/{id}", null))["result"]);
        // Under the new tenant's token no roles are listed, so the role list is scoped to the
        // current tenant.
        Assert.Equal(0, (int)(await Get("iam/roles"))["totalCount"]);
    }

    [Fact]
    public async Task ExternalSignIn()
    {
        var dir = AppContext.BaseDirectory;
        while (!Directory.Exists(dir + "/stubs")) dir = Path.GetDirectoryName(dir);
        // Standard output is redirected so that the stub's first line can be read below.
        using var stub = Process.Start(new ProcessStartInfo("python3", $"{dir}/stubs/external_auth_stub.py 0") { RedirectStandardOutput = true });
        try
        {
            // The last space-separated word of the stub's first output line is taken as its base
            // URL.
            var url = (await stub.StandardOutput.ReadLineAsync()).Split(' ')[^1];
            // A separate host is built with each provider's verification URL pointing at a path on
            // the stub. Its client starts without a bearer token.
            c = factory.WithWebHostBuilder(b => b.UseSetting("ExternalAuth:Google", url + "/tokeninfo").UseSetting("ExternalAuth:Facebook", url + "/me")
                .UseSetting("ExternalAuth:Microsoft", url + "/v1.0/me")).CreateClient();
            // The token is the base64 of a JSON object holding id and email. By default the
            // sign-in uses the admin e-mail and the default domain.
            Task<JsonNode> SignIn(string provider, string id, string email = ApiFactory.AdminEmail, string domain = "localhost") =>
                Post("external-auth/" + provider, new { token = Convert.ToBase64String(JsonSerializer.SerializeToUtf8Bytes(new { id, email })), domain });

            var google = (await SignIn("google", Uid()))["result"];
            Assert.NotEmpty((string)google["token"]);
            Assert.True(Ok(await SignIn("microsoft", Uid())));
            // An e-mail with no matching user is refused, as is an unknown domain further down.
            Assert.False(Ok(await SignIn("facebook", Uid(), "nobody@nowhere.test")));
            Assert.Contains("refused", (string)(await SignIn("microsoft", Uid(), null))["message"]); // stub: no e-mail, 401
            Assert.False(Ok(await SignIn("google", Uid(), domain: "unknown.test")));

            // Links a fresh Facebook id to the Google-signed-in user. Sent without a bearer token,
            // the request gets 401.
            var link = new { userId = (long)google["userId"], provider = "Facebook", providerId = Uid() };
            Assert.Equal(HttpStatusCode.Unauthorized, (await c.PostAsJsonAsync("api/external-auth/link", link)).StatusCode);
            c.DefaultRequestHeaders.Authorization = new("Bearer", (string)google["token"]);
            var email = Uid() + "@t.local";
            // A second user gets a Microsoft link through a sign-in with their e-mail. Linking to
            // that user, or unlinking from them, while signed in as the admin must be refused.
            var other = (long)(await Post("iam/users", new { firstName = "O", email, password = "Other@123" }))["result"];
            await SignIn("microsoft", Uid(), email);
            Assert.False(Ok(await Post("external-auth/link", link with { userId = other })));
            Assert.False(Ok(await Post("external-auth/unlink", link with { userId = other, provider = "Microsoft" })));
            // Linking to the signed-in user succeeds once; repeating the same link is refused.
            await Post("external-auth/link", link);
            Assert.False(Ok(await Post("external-auth/link", link)));
            // Once linked, a Facebook sign-in with that provider id succeeds even with an unknown
            // e-mail. Unlinking then succeeds only once.
            Assert.True(Ok(await SignIn("facebook", link.providerId, "other@nowhere.test")));
            Assert.True(Ok(await Post("external-auth/unlink", link)));
            Assert.False(Ok(await Post("external-auth/unlink", link)));
        }
        finally { stub.Kill(true); }
    }
}
