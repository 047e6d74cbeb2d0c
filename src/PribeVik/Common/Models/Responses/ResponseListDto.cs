/*
 * One page of items with the total match count and the page number and size used.
 */
namespace PribeVik.Common.Models.Responses;

public class ResponseListDto<T>
{
    public List<T> Items { get; set; } = new();
    public int TotalCount { get; set; }
    public int PageNumber { get; set; }
    public int PageSize { get; set; }
}
