using System.Net.Http.Json;

namespace PribeVik.Tests;

[Collection("api")]
public class UsersTests(ApiFactory factory)
{
    [Fact]
    public async Task SignIn()
    {
        var client = factory.CreateClient();
        var ok = await client.PostAsJsonAsync("api/iam/users/authenticate", new { email = ApiFactory.AdminEmail, password = ApiFactory.AdminPassword }).Json();
        Assert.True((bool)ok["isSuccess"]);
        Assert.Contains("Admin", ok["result"]["roles"].AsArray().Select(r => (string)r));
        var wrong = await client.PostAsJsonAsync("api/iam/users/authenticate", new { email = ApiFactory.AdminEmail, password = "nope" }).Json();
        Assert.False((bool)wrong["isSuccess"]);
        Assert.Equal("Invalid email or password", (string)wrong["message"]);
    }
}
