/*
 * Hosts the whole API in memory for the tests, pointing its database, upload folder and mail port
 * at places this factory owns. It hands out HttpClients signed in with the default admin
 * credentials. One instance serves every test class in the "api" collection, so data carries over
 * between tests.
 */
using System.Net.Http.Headers;
using System.Net.Http.Json;
using System.Text.Json.Nodes;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Mvc.Testing;

namespace PribeVik.Tests;

/// <summary>
/// The API on a temporary SQLite file and upload folder, with its e-mails going to an in-process
/// SMTP sink.
/// </summary>
public class ApiFactory : WebApplicationFactory<Program>
{
    public const string AdminEmail = "admin@pribevik.local";
    public const string AdminPassword = "Admin@123";

    /// <summary>
    /// A new temporary folder per factory, so each run starts from a database file that does not
    /// exist yet.
    /// </summary>
    public string Root { get; } = Directory.CreateTempSubdirectory("pribevik-tests").FullName;
    public SmtpSink Smtp { get; } = new();

    protected override void ConfigureWebHost(IWebHostBuilder builder)
    {
        // UseSetting values override the app's configuration, so Program reads these paths and
        // this port instead of its defaults.
        builder.UseSetting("ConnectionStrings:DefaultConnection", $"Data Source={Path.Combine(Root, "test.db")}");
        builder.UseSetting("FileStorage:RootPath", Path.Combine(Root, "uploads"));
        builder.UseSetting("Smtp:Port", Smtp.Port.ToString());
    }

    public async Task<HttpClient> SignInAsync(string email = AdminEmail, string password = AdminPassword)
    {
        var client = CreateClient();
        // Each call logs in again and returns a new client carrying the token found at
        // result.token.
        var login = await client.PostAsJsonAsync("api/iam/users/authenticate", new { email, password }).Json();
        client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", (string)login["result"]["token"]);
        return client;
    }

    protected override void Dispose(bool disposing)
    {
        // The app host is disposed before the SMTP sink it was configured to send to.
        base.Dispose(disposing);
        Smtp.Dispose();
    }
}

/// <summary>
/// xUnit shares one ApiFactory across the classes in this collection and runs them one at a time,
/// so totals a test reads are not changed by another test running alongside.
/// </summary>
[CollectionDefinition("api")]
public class ApiCollection : ICollectionFixture<ApiFactory>;

public static class HttpExtensions
{
    /// <summary>
    /// Parses the body whatever the status code, so failed calls still yield their isSuccess and
    /// message fields; an empty body makes Parse throw.
    /// </summary>
    public static async Task<JsonNode> Json(this Task<HttpResponseMessage> call) =>
        JsonNode.Parse(await (await call).Content.ReadAsStringAsync());
}
