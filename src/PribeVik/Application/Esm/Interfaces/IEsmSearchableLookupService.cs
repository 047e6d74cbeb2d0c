/*
 * Contract for type-ahead lookups that take search text and a page size and return plain lists.
 * Block streets can also be narrowed to one block.
 */
using PribeVik.Application.Esm.Services.Lookups.Dtos;
using PribeVik.Common.Models.Responses;

namespace PribeVik.Application.Esm.Interfaces;

public interface IEsmSearchableLookupService
{
    Task<Response<List<PlotFileLookupResDto>>> GetPlotFilesLookupAsync(string search, int pageSize);
    Task<Response<List<BlockLookupResDto>>> GetBlocksLookupAsync(string search, int pageSize);
    Task<Response<List<BlockStreetLookupResDto>>> GetBlockStreetsLookupAsync(string search, long? blockId, int pageSize);
    Task<Response<List<PaymentPlanLookupResDto>>> GetPaymentPlansLookupAsync(string search, int pageSize);
}
