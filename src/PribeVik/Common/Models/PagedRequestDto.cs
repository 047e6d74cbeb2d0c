/*
 * Shared list input: optional keyword, one-based page number (default 1) and page size (default
 * 10).
 */
namespace PribeVik.Common.Models;

public class PagedRequestDto
{
    public string Keyword { get; set; }
    public int PageNumber { get; set; } = 1;
    public int PageSize { get; set; } = 10;
}
