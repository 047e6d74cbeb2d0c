/*
 * Handles leads through CrudService, storing an optional attachment on create and update and
 * filtering lists by status and keyword.
 */
using PribeVik.Application.Common.Interfaces;
using PribeVik.Application.Common.Services;
using PribeVik.Application.Crm.Interfaces;
using PribeVik.Application.Crm.Services.Leads.Dtos;
using PribeVik.Common.Models.Responses;
using PribeVik.Domain.Crm;
using PribeVik.Infrastructure.Persistence;

namespace PribeVik.Application.Crm.Services.Leads;

public class LeadService(ApplicationDbContext db, IFileStorageService files) : CrudService<Lead>(db, "Lead"), ILeadService
{
    /// <summary>
    /// Used as the validate hook, it always returns null, so it never blocks a save; it only stores
    /// a new file when one is sent.
    /// </summary>
    private async Task<string> SaveAttachment(Lead lead, IFormFile file)
    {
        lead.AttachmentUrl = await files.SaveAsync(file, "leads") ?? lead.AttachmentUrl;
        return null;
    }

    public Task<Response<CreateLeadResDto>> CreateLeadAsync(CreateLeadReqDto request) => CreateAsync<CreateLeadResDto>(request, l => SaveAttachment(l, request.Attachment));

    public Task<Response<GetLeadResDto>> GetLeadByIdAsync(long id) => GetByIdAsync<GetLeadResDto>(id);

    /// <summary>
    /// The keyword matches FirstName, LastName, Email or Phone; a null Status means any status.
    /// </summary>
    public Task<Response<ResponseListDto<GetLeadListResDto>>> GetLeadsAsync(GetLeadListReqDto r) =>
        GetListAsync<GetLeadListResDto>(Set.Where(l => (r.Status == null || l.Status == r.Status)
            && (string.IsNullOrEmpty(r.Keyword) || l.FirstName.Contains(r.Keyword) || l.LastName.Contains(r.Keyword) || l.Email.Contains(r.Keyword) || l.Phone.Contains(r.Keyword))), r);

    public Task<Response<bool>> UpdateLeadAsync(long id, UpdateLeadReqDto request) => UpdateAsync(id, request, l => SaveAttachment(l, request.Attachment));

    public Task<Response<bool>> DeleteLeadAsync(long id) => DeleteAsync(id);
}
