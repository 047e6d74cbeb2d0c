using Microsoft.AspNetCore.Http;

namespace PribeVik.Application.Common.Interfaces;

public interface IFileStorageService
{
    /// <summary>
    /// Saves the upload under a new name and returns its URL, or null when there is no file.
    /// </summary>
    Task<string> SaveAsync(IFormFile file, string folder);
}
