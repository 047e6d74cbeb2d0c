/*
 * Declares one asynchronous operation for generating API clients, with optional cancellation.
 */
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Options;

namespace PribeVik.WebAPI.Services;

public interface INSwagClientGenerationService
{
    Task GenerateClientsAsync(CancellationToken cancellationToken = default);
}
