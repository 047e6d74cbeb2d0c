/*
 * Generates TypeScript API clients from the app's own Swagger documents at run time. Each document
 * registered with SwaggerGen is rendered by Swashbuckle as OpenAPI 3.0 JSON, parsed again by NSwag
 * and turned into one .ts file in the output folder, overwriting any earlier file of that name.
 */
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Options;
using Microsoft.OpenApi;
using Microsoft.OpenApi.Extensions;
using NSwag;
using NSwag.CodeGeneration.TypeScript;
using PribeVik.WebAPI.Options;
using Swashbuckle.AspNetCore.Swagger;
using Swashbuckle.AspNetCore.SwaggerGen;

namespace PribeVik.WebAPI.Services;

/// <summary>
/// Writes one TypeScript client per Swagger document, named "&lt;document&gt;-client.ts".
/// </summary>
public class NSwagClientGenerationService(
    ISwaggerProvider swaggerProvider,
    IOptions<SwaggerGenOptions> swaggerGenOptions,
    IOptions<NSwagOptions> options,
    IHostEnvironment environment,
    ILogger<NSwagClientGenerationService> logger) : INSwagClientGenerationService
{
    public async Task GenerateClientsAsync(CancellationToken cancellationToken = default)
    {
        // Path.Combine returns OutputPath unchanged when it is absolute, which is how the tests
        // point it at a temporary folder; CreateDirectory does nothing when the folder already
        // exists.
        var outputPath = Path.Combine(environment.ContentRootPath, options.Value.OutputPath);
        Directory.CreateDirectory(outputPath);
        foreach (var name in swaggerGenOptions.Value.SwaggerGeneratorOptions.SwaggerDocs.Keys)
        {
            // Cancellation is checked before each document is rendered.
            cancellationToken.ThrowIfCancellationRequested();
            var json = swaggerProvider.GetSwagger(name).SerializeAsJson(OpenApiSpecVersion.OpenApi3_0);
            var document = await OpenApiDocument.FromJsonAsync(json, null, cancellationToken);
            // The API's own Response would hide the fetch Response that the generated code uses.
            if (document.Definitions.Remove("Response", out var response)) document.Definitions["ApiResponse"] = response;
            // The {controller} placeholder yields one client class per controller inside the
            // document's single file.
            var generator = new TypeScriptClientGenerator(document, new TypeScriptClientGeneratorSettings
            {
                ClassName = "{controller}Client"
            });
            await File.WriteAllTextAsync(Path.Combine(outputPath, $"{name}-client.ts"), generator.GenerateFile(), cancellationToken);
        }
        logger.LogInformation("TypeScript clients written to {OutputPath}", outputPath);
    }
}
