/*
 * Integration tests drive the users API end to end through the shared "api" fixture, using HTTP
 * clients, the fixture's captured SMTP messages and a SignalR hub. Every response is read as a
 * JSON envelope with isSuccess, message and result, which the small helpers unwrap. Emails and
 * tags are built from GUIDs so repeated runs against the same data don't collide. Mailed tokens
 * are read back from the last captured message, so Token must run after the request that sends the
 * mail.
 */
using System.Net.Http.Json;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;
using Microsoft.AspNetCore.SignalR.Client;

namespace PribeVik.Tests;

/// <summary>
/// xUnit does not run tests in the same collection in parallel, so the fixture's state is not
/// touched by two of these tests at once.
/// </summary>
[Collection("api")]
public class UsersTests(ApiFactory factory)
{
    const string Pw = "Pass@123", Api = "api/iam/users";

    /// <summary>
    /// Compares isSuccess with the expected outcome; the message is checked only when one is
    /// passed.
    /// </summary>
    static async Task Ok(Task<HttpResponseMessage> call, bool ok = true, string msg = null)
    {
        var r = await call.Json();
        Assert.Equal(ok, (bool)r["isSuccess"]);
        if (msg != null) Assert.Equal(msg, (string)r["message"]);
    }
    /// <summary>
    /// The path follows "api/iam/users/", so an empty path or a leading "?query" still hits the
    /// collection root.
    /// </summary>
    static async Task<JsonNode> Get(HttpClient c, string path) => (await c.GetAsync($"{Api}/{path}").Json())["result"];
    static Task<HttpResponseMessage> Post(HttpClient c, string path, object body) => c.PostAsJsonAsync($"{Api}/{path}", body);
    Task<HttpResponseMessage> Login(string email = ApiFactory.AdminEmail, string password = ApiFactory.AdminPassword) => Post(factory.CreateClient(), "authenticate", new { email, password });

    // Undo quoted-printable soft breaks; the token ends the body.
    string Token(string email) => Regex.Match(Regex.Replace(factory.Smtp.Messages.Last(m => m.Contains(email)), "=\r?\n", ""), "[0-9a-f]{32}(?=\\s*$)").Value;

    /// <summary>
    /// The N format gives 32 hex digits with no dashes, so each email is unique. With no roles
    /// given, an empty roleIds array is sent.
    /// </summary>
    static async Task<(long, string)> NewUser(HttpClient c, string tag = "u", params long[] roleIds)
    {
        var email = $"{tag}{Guid.NewGuid():N}@t.local";
        return ((long)(await Post(c, "", new { firstName = tag, email, password = Pw, roleIds }).Json())["result"], email);
    }

    [Fact]
    public async Task Account_VerifyEmail_Profile_Passwords()
    {
        var admin = await factory.SignInAsync();
        var (id, email) = await NewUser(admin);
        // Creating a second user with the same email must fail.
        await Ok(Post(admin, "", new { email, password = Pw }), false, "Email already exists");
        // Posting with an id to the same root path edits the user instead of creating one.
        await Ok(Post(admin, "", new { id, firstName = "Edited", email }));
        var anon = factory.CreateClient();
        // The bad token is tried first because Token reads the real one from the verification
        // mail.
        await Ok(Post(anon, "verify-email", new { email, token = "bad" }), false);
        await Ok(Post(anon, "verify-email", new { email, token = Token(email) }));
        var user = await factory.SignInAsync(email, Pw);
        var me = await Get(user, "me");
        Assert.True((bool)me["emailConfirmed"]);
        Assert.Equal("Edited", (string)me["firstName"]);

        var form = new MultipartFormDataContent { { new StringContent("Nora"), "FirstName" }, { new ByteArrayContent([1, 2, 3]), "ProfileImage", "me.png" } };
        Assert.Equal("Nora", (string)(await user.PutAsync($"{Api}/me/profile", form).Json())["result"]["firstName"]);
        // The profile image must come back byte for byte from the URL in the profile.
        Assert.Equal([1, 2, 3], await user.GetByteArrayAsync((string)(await Get(user, "me/profile"))["profileImageUrl"]));

        await Ok(Post(anon, "forgot-password", new { email }));
        // Read after forgot-password so that Last picks the reset mail and not the earlier
        // verification mail.
        var token = Token(email);
        Task Reset(string confirmPassword, bool ok) => Ok(Post(anon, "reset-password", new { email, token, newPassword = "New@1", confirmPassword }), ok);
        await Reset("x", false);
        // A reset body with no new password must fail.
        await Ok(Post(anon, "reset-password", new { email, token }), false);
        await Reset("New@1", true);
        Task Change(string currentPassword, bool ok) => Ok(Post(user, "me/change-password", new { currentPassword, newPassword = "N@2", confirmPassword = "N@2" }), ok);
        await Change("wrong", false);
        // The current password is now the one set by the reset. The login below with "N@2" proves
        // that both changes took effect.
        await Change("New@1", true);
        await Ok(Login(email, "N@2"));
    }

    [Fact]
    public async Task ManageUsers()
    {
        var c = await factory.SignInAsync();
        // The tag is "t" plus 9 hex digits, 10 characters in all. Searching with it upper-cased
        // below shows that keyword matching ignores case.
        var tag = $"t{Guid.NewGuid():N}"[..10];
        var role = (long)(await Get(c, "lookups"))["roles"].AsArray().First(r => (string)r["name"] == "Admin")["id"];
        var (a, _) = await NewUser(c, tag, role);
        var (b, email) = await NewUser(c, tag);
        Assert.Equal(role, (long)(await Get(c, $"{a}"))["roleIds"][0]);
        var (u, r) = ($"{Api}/{b}", $"{Api}/{b}/roles/{role}");
        await Ok(c.PostAsync(r, null));
        // Assigning a role the user already has must fail.
        await Ok(c.PostAsync(r, null), false);
        Assert.Equal("Admin", (string)(await Get(c, $"{b}/roles"))[0]["name"]);
        Assert.Equal("Admin", (string)(await Get(c, $"{b}/profile-access"))["roles"][0]["name"]);
        await Ok(c.DeleteAsync(r));
        await Ok(Post(c, "", new { firstName = tag, password = Pw, roleIds = new[] { role } }), false, "A valid email is required");
        // Only user a still has Admin at this point, because the role was removed from b, so
        // Single holds.
        Assert.Equal("Admin", (string)(await Get(c, $"?keyword={tag.ToUpper()}&roleId={role}"))["items"].AsArray().Single()["roles"]);
        await Ok(c.PutAsJsonAsync($"{u}/status", new { isActive = false, reason = "Left" }));
        await Ok(Login(email, Pw), false, "User is inactive");
        await Ok(c.PutAsync($"{u}/activate-deactivate", null));
        await Ok(Login(email, Pw));
        await Ok(Post(c, $"{b}/comments", new { comment = " " }), false, "Comment is required");
        await Ok(Post(c, $"{b}/comments", new { comment = "Back" }));
        // The status reason "Left" is also stored as a comment. Comments come back newest first.
        Assert.Equal(["Back", "Left"], (await Get(c, $"{b}/comments"))["items"].AsArray().Select(x => (string)x["comment"]));
        Assert.EndsWith($"/iam/users/{b}?readOnly=false", (string)(await Get(c, $"{b}/share?readOnly=false"))["url"]);
        // Deactivating both users and giving them the role makes both match the filter below, so
        // the count is 2.
        await Ok(Post(c, "bulk", new { userIds = new[] { a, b }, isActive = false, roleId = role }));
        Assert.Equal(2, (int)(await Get(c, $"?keyword={tag}&isActive=false&roleId={role}"))["totalCount"]);
        // Xlsx files are zip archives starting with "PK", and an empty format gives the same. PDF
        // starts with "%PDF" and the CSV starts with its header.
        foreach (var (format, start) in new[] { ("excel", "PK"), ("", "PK"), ("pdf", "%PDF"), ("csv", "Id,") })
            Assert.StartsWith(start, await c.GetStringAsync($"{Api}/export?exportFormat={format}&keyword={tag}"));
        Assert.EndsWith(".xlsx", (await c.GetAsync($"{Api}/export")).Content.Headers.ContentDisposition.FileName);
        var me = (long)(await Get(c, "me"))["id"];
        Assert.True((int)(await Get(c, $"{me}/activity?fromDate=2000-1-1"))["totalCount"] > 0);
        await Ok(c.DeleteAsync(u));
        await Ok(c.GetAsync(u), false);
        // An admin deleting their own account must fail.
        await Ok(c.DeleteAsync($"{Api}/{me}"), false);
    }

    [Fact]
    public async Task SignIn_TestNotification_OnlineStatus_Swagger_Time()
    {
        var login = (await Login().Json())["result"];
        Assert.Contains("Admin", login["roles"].AsArray().Select(r => (string)r));
        await Ok(Login(password: "nope"), false, "Invalid email or password");
        var id = (long)login["userId"];
        // The hub uses the test server's handler, so SignalR traffic stays in process. The login
        // token is sent as its access token.
        await using var hub = new HubConnectionBuilder().WithUrl(factory.Server.BaseAddress + "hubs/notifications", o =>
        {
            o.HttpMessageHandlerFactory = _ => factory.Server.CreateHandler();
            o.AccessTokenProvider = () => Task.FromResult((string)login["token"]);
        }).Build();
        // TrySetResult means a second notification doesn't throw.
        var title = new TaskCompletionSource<string>();
        hub.On<JsonNode>("notificationReceived", p => title.TrySetResult((string)p["title"]));
        // The hub is started before the test notification is sent, so the message can't be missed.
        await hub.StartAsync();

        var c = await factory.SignInAsync();
        await Ok(c.PostAsync($"{Api}/{id}/send-test-notification", null));
        Assert.Equal("Test Notification", await title.Task.WaitAsync(TimeSpan.FromSeconds(10)));
        // Results are keyed by the id as a string; an unknown id (-1) reports false.
        var online = (await Post(c, "online-status", new[] { id, -1 }).Json())["result"];
        Assert.True((bool)online[$"{id}"] && !(bool)online["-1"]);

        var anon = factory.CreateClient();
        Assert.Contains(Api, await anon.GetStringAsync("swagger/iam/swagger.json"));
        await Ok(anon.GetAsync($"{Api}/current-time"));
    }
}
