using System.Net.Http.Json;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;
using Microsoft.AspNetCore.SignalR.Client;

namespace PribeVik.Tests;

[Collection("api")]
public class UsersTests(ApiFactory factory)
{
    private const string Password = "Pass@123", Api = "api/iam/users";

    private static async Task<bool> Ok(Task<HttpResponseMessage> call) => (bool)(await call.Json())["isSuccess"];

    private Task<JsonNode> Login(string email, string password) =>
        factory.CreateClient().PostAsJsonAsync($"{Api}/authenticate", new { email, password }).Json();

    // The body is quoted-printable: join its soft line breaks; the token ends the body.
    private string Token(string email, string subject) => Regex.Match(
        Regex.Replace(factory.Smtp.Messages.Last(m => m.Contains(email) && m.Contains(subject)), "=\r?\n", ""), "[0-9a-f]{32}(?=\\s*$)").Value;

    private static async Task<long> AdminRoleId(HttpClient admin) =>
        (long)(await admin.GetAsync($"{Api}/lookups").Json())["result"]["roles"].AsArray().First(r => (string)r["name"] == "Admin")["id"];

    private static async Task<(long Id, string Email)> NewUser(HttpClient admin, string tag = "u", params long[] roleIds)
    {
        var email = $"{tag}-{Guid.NewGuid():N}@test.local";
        var created = await admin.PostAsJsonAsync(Api, new { firstName = tag, lastName = "Tester", email, password = Password, roleIds }).Json();
        Assert.True((bool)created["isSuccess"], (string)created["message"]);
        return ((long)created["result"], email);
    }

    [Fact]
    public async Task SignIn_AndSwagger()
    {
        var ok = await Login(ApiFactory.AdminEmail, ApiFactory.AdminPassword);
        Assert.True((bool)ok["isSuccess"]);
        Assert.Contains("Admin", ok["result"]["roles"].AsArray().Select(r => (string)r));
        Assert.Equal("Invalid email or password", (string)(await Login(ApiFactory.AdminEmail, "nope"))["message"]);
        Assert.False((bool)(await Login("nobody@test.local", Password))["isSuccess"]);
        Assert.True((await factory.CreateClient().GetAsync("swagger/iam/swagger.json")).IsSuccessStatusCode);
    }

    [Fact]
    public async Task Create_VerifyEmail_ForgotReset_ChangePassword()
    {
        var admin = await factory.SignInAsync();
        var (id, email) = await NewUser(admin);
        Assert.Equal("Email already exists", (string)(await admin.PostAsJsonAsync(Api, new { email, password = Password }).Json())["message"]);
        var anon = factory.CreateClient();
        Assert.False(await Ok(anon.PostAsJsonAsync($"{Api}/verify-email", new { email, token = "bad" })));
        Assert.True(await Ok(anon.PostAsJsonAsync($"{Api}/verify-email", new { email, token = Token(email, "Verify") })));
        var me = await (await factory.SignInAsync(email, Password)).GetAsync($"{Api}/me").Json();
        Assert.True((bool)me["result"]["emailConfirmed"]);
        Assert.Equal(id, (long)me["result"]["id"]);

        Assert.True(await Ok(anon.PostAsJsonAsync($"{Api}/forgot-password", new { email })));
        var token = Token(email, "Reset");
        Assert.False(await Ok(anon.PostAsJsonAsync($"{Api}/reset-password", new { email, token, newPassword = "New@1", confirmPassword = "Other" })));
        Assert.True(await Ok(anon.PostAsJsonAsync($"{Api}/reset-password", new { email, token, newPassword = "New@1", confirmPassword = "New@1" })));
        Assert.True((bool)(await Login(email, "New@1"))["isSuccess"]);

        var user = await factory.SignInAsync(email, "New@1");
        Assert.False(await Ok(user.PostAsJsonAsync($"{Api}/me/change-password", new { currentPassword = "wrong", newPassword = "N@2", confirmPassword = "N@2" })));
        Assert.True(await Ok(user.PostAsJsonAsync($"{Api}/me/change-password", new { currentPassword = "New@1", newPassword = "N@2", confirmPassword = "N@2" })));
        Assert.True((bool)(await Login(email, "N@2"))["isSuccess"]);
    }

    [Fact]
    public async Task Profile_WithImage()
    {
        var (_, email) = await NewUser(await factory.SignInAsync());
        var user = await factory.SignInAsync(email, Password);
        var form = new MultipartFormDataContent { { new StringContent("Nora"), "FirstName" }, { new StringContent("Lind"), "LastName" }, { new ByteArrayContent([1, 2, 3]), "ProfileImage", "me.png" } };
        var updated = await user.PutAsync($"{Api}/me/profile", form).Json();
        Assert.Equal("Nora", (string)updated["result"]["firstName"]);
        var profile = await user.GetAsync($"{Api}/me/profile").Json();
        Assert.Equal(new byte[] { 1, 2, 3 }, await user.GetByteArrayAsync((string)profile["result"]["profileImageUrl"]));
    }

    [Fact]
    public async Task List_Lookups_Get_Bulk_Export_Delete()
    {
        var admin = await factory.SignInAsync();
        var tag = $"t{Guid.NewGuid():N}"[..10];
        var roleId = await AdminRoleId(admin);
        var (a, _) = await NewUser(admin, tag, roleId);
        var (b, _) = await NewUser(admin, tag);
        Assert.Equal(2, (int)(await admin.GetAsync($"{Api}?keyword={tag}").Json())["result"]["totalCount"]);
        var byRole = await admin.GetAsync($"{Api}?keyword={tag}&roleId={roleId}").Json();
        Assert.Equal(a, (long)byRole["result"]["items"][0]["id"]);
        Assert.Equal("Admin", (string)byRole["result"]["items"][0]["roles"]);
        Assert.Equal(2, (await admin.GetAsync($"{Api}/lookups").Json())["result"]["statuses"].AsArray().Count);
        Assert.Equal(roleId, (long)(await admin.GetAsync($"{Api}/{a}").Json())["result"]["roleIds"][0]);

        Assert.True(await Ok(admin.PostAsJsonAsync($"{Api}/bulk", new { userIds = new[] { a, b }, isActive = false, roleId })));
        Assert.Equal(2, (int)(await admin.GetAsync($"{Api}?keyword={tag}&isActive=false&roleId={roleId}").Json())["result"]["totalCount"]);

        foreach (var (format, start) in new[] { ("excel", "PK"), ("pdf", "%PDF"), ("csv", "Id,FirstName") })
        {
            var bytes = await admin.GetByteArrayAsync($"{Api}/export?exportFormat={format}&keyword={tag}");
            Assert.StartsWith(start, System.Text.Encoding.ASCII.GetString(bytes));
        }

        Assert.True(await Ok(admin.DeleteAsync($"{Api}/{b}")));
        Assert.False(await Ok(admin.GetAsync($"{Api}/{b}")));
        var me = (long)(await admin.GetAsync($"{Api}/me").Json())["result"]["id"];
        Assert.False(await Ok(admin.DeleteAsync($"{Api}/{me}")));
    }

    [Fact]
    public async Task Access_Activity_Status_Comments_Share_Roles()
    {
        var admin = await factory.SignInAsync();
        var roleId = await AdminRoleId(admin);
        var (id, email) = await NewUser(admin);
        var u = $"{Api}/{id}";
        Assert.True(await Ok(admin.PostAsync($"{u}/roles/{roleId}", null)));
        Assert.False(await Ok(admin.PostAsync($"{u}/roles/{roleId}", null)));
        Assert.Equal("Admin", (string)(await admin.GetAsync($"{u}/roles").Json())["result"][0]["name"]);
        Assert.Equal("Admin", (string)(await admin.GetAsync($"{u}/profile-access").Json())["result"]["roles"][0]["name"]);
        Assert.True(await Ok(admin.DeleteAsync($"{u}/roles/{roleId}")));
        Assert.Empty((await admin.GetAsync($"{u}/roles").Json())["result"].AsArray());

        var adminId = (long)(await admin.GetAsync($"{Api}/me").Json())["result"]["id"];
        Assert.True((int)(await admin.GetAsync($"{Api}/{adminId}/activity?fromDate=2000-01-01").Json())["result"]["totalCount"] > 0);

        Assert.True(await Ok(admin.PutAsJsonAsync($"{u}/status", new { isActive = false, reason = "Left the team" })));
        Assert.Equal("User is inactive", (string)(await Login(email, Password))["message"]);
        Assert.True(await Ok(admin.PutAsync($"{u}/activate-deactivate", null)));
        Assert.True((bool)(await Login(email, Password))["isSuccess"]);

        Assert.Equal("Comment is required", (string)(await admin.PostAsJsonAsync($"{u}/comments", new { comment = " " }).Json())["message"]);
        Assert.True(await Ok(admin.PostAsJsonAsync($"{u}/comments", new { comment = "Welcome back" })));
        var comments = (await admin.GetAsync($"{u}/comments").Json())["result"]["items"].AsArray().Select(c => (string)c["comment"]);
        Assert.Equal(["Welcome back", "Left the team"], comments);

        var share = await admin.GetAsync($"{u}/share?readOnly=false").Json();
        Assert.EndsWith($"/iam/users/{id}?readOnly=false", (string)share["result"]["url"]);
    }

    [Fact]
    public async Task TestNotification_And_OnlineStatus()
    {
        var login = await Login(ApiFactory.AdminEmail, ApiFactory.AdminPassword);
        var (token, adminId) = ((string)login["result"]["token"], (long)login["result"]["userId"]);
        await using var hub = new HubConnectionBuilder().WithUrl(new Uri(factory.Server.BaseAddress, "hubs/notifications"), o =>
        {
            o.HttpMessageHandlerFactory = _ => factory.Server.CreateHandler();
            o.AccessTokenProvider = () => Task.FromResult(token);
            o.Transports = Microsoft.AspNetCore.Http.Connections.HttpTransportType.LongPolling;
        }).Build();
        var received = new TaskCompletionSource<JsonElement>();
        hub.On<JsonElement>("notificationReceived", p => received.TrySetResult(p));
        await hub.StartAsync();

        var admin = await factory.SignInAsync();
        Assert.True(await Ok(admin.PostAsync($"{Api}/{adminId}/send-test-notification", null)));
        Assert.Equal("Test Notification", (await received.Task.WaitAsync(TimeSpan.FromSeconds(10))).GetProperty("title").GetString());
        var online = await admin.PostAsJsonAsync($"{Api}/online-status", new[] { adminId, -1 }).Json();
        Assert.True((bool)online["result"][adminId.ToString()]);
        Assert.False((bool)online["result"]["-1"]);
    }
}
