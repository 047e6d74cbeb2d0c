/*
 * Pages an EF query into a ResponseListDto after counting all matching rows.
 */
using Microsoft.EntityFrameworkCore;
using PribeVik.Common.Models.Responses;

namespace PribeVik.Common.Models;

public static class PagingExtensions
{
    public static async Task<ResponseListDto<T>> ToPagedListAsync<T>(this IQueryable<T> query, PagedRequestDto request)
    {
        // Page numbers below 1 become 1 and sizes below 1 become 10; page 3 with size 10 skips 20
        // rows.
        var pageNumber = Math.Max(1, request.PageNumber);
        var pageSize = request.PageSize < 1 ? 10 : request.PageSize;
        return new ResponseListDto<T>
        {
            TotalCount = await query.CountAsync(),
            Items = await query.Skip((pageNumber - 1) * pageSize).Take(pageSize).ToListAsync(),
            PageNumber = pageNumber,
            PageSize = pageSize
        };
    }
}
