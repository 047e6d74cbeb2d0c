/*
 * Swashbuckle runs Apply once per documented operation, adding an optional string header parameter
 * to each so the Swagger UI offers a field for it.
 */
using Microsoft.OpenApi.Models;
using Swashbuckle.AspNetCore.SwaggerGen;

namespace PribeVik.WebAPI.Options;

/// <summary>
/// Documents the optional X-Tenant-Id header on every operation.
/// </summary>
public class HeaderOptions : IOperationFilter
{
    public void Apply(OpenApiOperation operation, OperationFilterContext context)
    {
        // The list is null on an operation with no parameters, so it is created before Add.
        operation.Parameters ??= new List<OpenApiParameter>();
        operation.Parameters.Add(new OpenApiParameter
        {
            Name = "X-Tenant-Id",
            In = ParameterLocation.Header,
            Required = false,
            Schema = new OpenApiSchema { Type = "string" }
        });
    }
}
