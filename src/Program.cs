/*
 * Starts the web API. It registers controllers, Swagger, SignalR, an SQLite-backed
 * ApplicationDbContext, JWT bearer authentication and the Application interface implementations,
 * then seeds the database and optionally writes TypeScript clients before it builds the request
 * pipeline.
 */
using System.Text;
using Microsoft.AspNetCore.Authentication.JwtBearer;
using Microsoft.Data.Sqlite;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.FileProviders;
using Microsoft.Extensions.Options;
using Microsoft.IdentityModel.Tokens;
using PribeVik.Infrastructure.Identity;
using PribeVik.Infrastructure.Persistence;
using PribeVik.NotificationHub;
using PribeVik.WebAPI.Extensions;
using PribeVik.WebAPI.Options;
using PribeVik.WebAPI.Services;
using Swashbuckle.AspNetCore.SwaggerGen;

var builder = WebApplication.CreateBuilder(args);
var services = builder.Services;
var configuration = builder.Configuration;

services.AddControllers();
services.AddEndpointsApiExplorer();
services.AddSwaggerExtension();
services.AddSignalR();
services.AddHttpContextAccessor();
services.AddHttpClient();
// SQLite's instr(), which string.Contains becomes, compares letter case; searches use one that ignores it.
services.AddDbContext<ApplicationDbContext>(o =>
{
    var connection = new SqliteConnection(configuration.GetConnectionString("DefaultConnection"));
    // Registering a function named instr on the connection replaces SQLite's built-in one while
    // keeping its 1-based result and its 0 for no match. For example, instr('Hello', 'LL') gives
    // IndexOf 2 plus 1, which is 3, and a miss gives -1 plus 1, which is 0. The last argument
    // marks the function deterministic.
    connection.CreateFunction("instr", (string text, string part) => text == null || part == null ? null : (int?)text.IndexOf(part, StringComparison.OrdinalIgnoreCase) + 1, true);
    // The options are built per scope, so each context gets its own connection carrying the
    // function, and the true argument makes the context dispose that connection.
    o.UseSqlite(connection, true);
});
services.AddScoped<JwtTokenService>();
services.Configure<NSwagOptions>(configuration.GetSection("NSwag"));
services.AddScoped<INSwagClientGenerationService, NSwagClientGenerationService>();

// Every class that implements an interface of an Application ".Interfaces" namespace serves it.
foreach (var type in typeof(Program).Assembly.GetTypes().Where(t => t.IsClass && !t.IsAbstract))
    foreach (var contract in type.GetInterfaces().Where(i => i.Namespace?.StartsWith("PribeVik.Application.") == true && i.Namespace.EndsWith(".Interfaces")))
        services.AddScoped(contract, type);

var jwt = configuration.GetSection("Jwt");
services.AddAuthentication(JwtBearerDefaults.AuthenticationScheme).AddJwtBearer(o =>
{
    o.TokenValidationParameters = new TokenValidationParameters
    {
        ValidIssuer = jwt["Issuer"],
        ValidAudience = jwt["Audience"],
        IssuerSigningKey = new SymmetricSecurityKey(Encoding.UTF8.GetBytes(jwt["Key"]))
    };
    o.Events = new JwtBearerEvents
    {
        OnMessageReceived = context =>
        {
            // Browser WebSocket and server-sent-event connections cannot set an Authorization
            // header, so SignalR clients send the token as access_token in the query. It is taken
            // only for /hubs paths, so every other route still needs the header.
            var token = context.Request.Query["access_token"];
            if (!string.IsNullOrEmpty(token) && context.Request.Path.StartsWithSegments("/hubs"))
                context.Token = token;
            return Task.CompletedTask;
        }
    };
});
services.AddAuthorization();

var app = builder.Build();

// Seeding and client generation need scoped services, hence the scope. Both finish before app.Run,
// so the generated files exist once the host has started.
using (var scope = app.Services.CreateScope())
{
    await DbSeeder.SeedAsync(scope.ServiceProvider);
    if (configuration.GetValue<bool>("NSwag:GenerateOnStartup"))
        await scope.ServiceProvider.GetRequiredService<INSwagClientGenerationService>().GenerateClientsAsync();
}

app.UseSwagger();
app.UseSwaggerUI(o =>
{
    // Each Swagger document gets its own entry in the UI's document picker, pointing at the path
    // UseSwagger serves it from.
    foreach (var doc in app.Services.GetRequiredService<IOptions<SwaggerGenOptions>>().Value.SwaggerGeneratorOptions.SwaggerDocs)
        o.SwaggerEndpoint($"/swagger/{doc.Key}/swagger.json", doc.Value.Title);
});

// A relative FileStorage:RootPath is taken under the content root. The folder is created first
// because PhysicalFileProvider needs it to exist, and its files are served under /uploads, the
// prefix that stored image and attachment URLs start with.
var uploads = Path.Combine(app.Environment.ContentRootPath, configuration["FileStorage:RootPath"] ?? "wwwroot/uploads");
Directory.CreateDirectory(uploads);
app.UseStaticFiles(new StaticFileOptions { FileProvider = new PhysicalFileProvider(uploads), RequestPath = "/uploads" });

// Authentication must run before authorization so the user is known when [Authorize], such as the
// hub's, is checked.
app.UseAuthentication();
app.UseAuthorization();
app.MapControllers();
// The hub sits under /hubs so the query-string token rule above applies to it.
app.MapHub<SignalrHub>("/hubs/notifications");

app.Run();

public partial class Program;
