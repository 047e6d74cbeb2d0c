/*
 * Reviewable request, made for one customer, to merge the plot files whose ids are listed.
 */
using PribeVik.Domain.Common;
using PribeVik.Domain.Crm;

namespace PribeVik.Domain.Esm;

public class PlotFileMergeRequest : PlotFileRequest
{
    public long CustomerId { get; set; }
    public Customer Customer { get; set; }
    public List<long> PlotFileIds { get; set; } = new();
}
