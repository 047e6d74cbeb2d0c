/*
 * Starts a separate host with client generation switched on and checks the TypeScript files it
 * writes.
 */
namespace PribeVik.Tests;

[Collection("api")]
public class ClientGenerationTests(ApiFactory factory)
{
    [Fact]
    public async Task StartWithGenerationOnWritesOneClientPerDocument()
    {
        var output = Path.Combine(factory.Root, "clients");
        using var app = factory.WithWebHostBuilder(b => b.UseSetting("NSwag:GenerateOnStartup", "true").UseSetting("NSwag:OutputPath", output));
        // Creating a client starts the host, and startup writes the files before this returns.
        app.CreateClient();

        // One file per Swagger document, each holding only its own routes and the renamed Response
        // type.
        Assert.Equal(18, Directory.GetFiles(output, "*-client.ts").Length);
        var iam = await File.ReadAllTextAsync(Path.Combine(output, "iam-client.ts"));
        Assert.Contains("api/iam/users/authenticate", iam);
        Assert.DoesNotContain("api/esm/", iam);
        Assert.DoesNotContain("class Response ", iam);
    }
}
