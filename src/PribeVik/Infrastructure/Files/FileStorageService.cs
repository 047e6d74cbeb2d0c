/*
 * Saves uploaded form files on disk under a root built from the content root and the
 * FileStorage:RootPath setting (wwwroot/uploads by default), each in a named subfolder and under a
 * fresh random name.
 */
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Configuration;
using PribeVik.Application.Common.Interfaces;

namespace PribeVik.Infrastructure.Files;

public class FileStorageService(IConfiguration configuration, IWebHostEnvironment environment) : IFileStorageService
{
    public string RootPath => Path.Combine(environment.ContentRootPath, configuration["FileStorage:RootPath"] ?? "wwwroot/uploads");

    public async Task<string> SaveAsync(IFormFile file, string folder)
    {
        // An upload that is null or empty yields null rather than a path.
        if (file == null || file.Length == 0) return null;
        var directory = Path.Combine(RootPath, folder);
        // Creates the folder and any missing parents; an existing folder is left as it is.
        Directory.CreateDirectory(directory);
        // Guid in N format (32 hex digits, no dashes) plus the original extension, so uploads that
        // share a file name get distinct files.
        var name = $"{Guid.NewGuid():N}{Path.GetExtension(file.FileName)}";
        await using var stream = File.Create(Path.Combine(directory, name));
        await file.CopyToAsync(stream);
        return $"/uploads/{folder}/{name}";
    }
}
