/*
 * Search-as-you-type lookups read from the database. Each method filters by an optional substring,
 * sorts by name or file number, projects to a lookup DTO with Mapster, and keeps the first
 * pageSize rows.
 */
using Mapster;
using Microsoft.EntityFrameworkCore;
using PribeVik.Application.Esm.Interfaces;
using PribeVik.Application.Esm.Services.Lookups.Dtos;
using PribeVik.Common.Models.Responses;
using PribeVik.Infrastructure.Persistence;

namespace PribeVik.Application.Esm.Services.Lookups;

public class EsmSearchableLookupService(ApplicationDbContext db) : IEsmSearchableLookupService
{
    /// <summary>
    /// The limit is applied after OrderBy, so the page holds the first pageSize matches in sorted
    /// order rather than arbitrary rows.
    /// </summary>
    private static async Task<Response<List<T>>> Take<T>(IQueryable<T> query, int pageSize) =>
        Response<List<T>>.Success(await query.Take(pageSize).ToListAsync(), "Lookup retrieved successfully");

    /// <summary>
    /// A null search skips the filter and returns the first pageSize files ordered by FileNo.
    /// </summary>
    public Task<Response<List<PlotFileLookupResDto>>> GetPlotFilesLookupAsync(string search, int pageSize) =>
        Take(db.PlotFiles.Where(f => search == null || f.FileNo.Contains(search)).OrderBy(f => f.FileNo).ProjectToType<PlotFileLookupResDto>(), pageSize);

    public Task<Response<List<BlockLookupResDto>>> GetBlocksLookupAsync(string search, int pageSize) =>
        Take(db.Blocks.Where(b => search == null || b.Name.Contains(search)).OrderBy(b => b.Name).ProjectToType<BlockLookupResDto>(), pageSize);

    /// <summary>
    /// Both filters are optional: a null blockId returns streets from every block.
    /// </summary>
    public Task<Response<List<BlockStreetLookupResDto>>> GetBlockStreetsLookupAsync(string search, long? blockId, int pageSize) =>
        Take(db.BlockStreets.Where(s => (search == null || s.Name.Contains(search)) && (blockId == null || s.BlockId == blockId))
            .OrderBy(s => s.Name).ProjectToType<BlockStreetLookupResDto>(), pageSize);

    /// <summary>
    /// Payment plans that are not active are never offered, whatever the search.
    /// </summary>
    public Task<Response<List<PaymentPlanLookupResDto>>> GetPaymentPlansLookupAsync(string search, int pageSize) =>
        Take(db.PaymentPlanConfigs.Where(p => p.IsActive && (search == null || p.Name.Contains(search))).OrderBy(p => p.Name).ProjectToType<PaymentPlanLookupResDto>(), pageSize);
}
