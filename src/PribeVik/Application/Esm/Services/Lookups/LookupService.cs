/*
 * Fixed lookups built from enums without touching the database. Each public method picks an enum
 * and a LookupItemDto subtype and returns a task that has already completed.
 */
using PribeVik.Application.Esm.Interfaces;
using PribeVik.Application.Esm.Services.Lookups.Dtos;
using PribeVik.Common.Models;
using PribeVik.Common.Models.Responses;
using PribeVik.Domain.Esm;

namespace PribeVik.Application.Esm.Services.Lookups;

public class LookupService : ILookupService
{
    /// <summary>
    /// Converts the enum with LookupItemDto.FromEnum and wraps the list in a successful Response;
    /// Task.FromResult lets it meet the async interface without any await.
    /// </summary>
    private static Task<Response<List<T>>> Of<TEnum, T>() where TEnum : struct, Enum where T : LookupItemDto, new() =>
        Task.FromResult(Response<List<T>>.Success(LookupItemDto.FromEnum<TEnum, T>(), "Lookup retrieved successfully"));

    public Task<Response<List<FeatureTypeLookupResDto>>> GetFeatureTypesAsync() => Of<FeatureType, FeatureTypeLookupResDto>();
    public Task<Response<List<VoucherTypeLookupResDto>>> GetVoucherTypesAsync() => Of<VoucherType, VoucherTypeLookupResDto>();
    public Task<Response<List<VoucherStatusLookupResDto>>> GetVoucherStatusesAsync() => Of<VoucherStatus, VoucherStatusLookupResDto>();
    public Task<Response<List<PlotFileStatusLookupResDto>>> GetPlotFileStatusesAsync() => Of<PlotFileStatus, PlotFileStatusLookupResDto>();
    public Task<Response<List<PlotUseTypeLookupResDto>>> GetPlotUseTypesAsync() => Of<PlotUseType, PlotUseTypeLookupResDto>();
}
