/*
 * Contract for managing tenant records: create with an owner, look up by id, domain or code, list,
 * update, delete, switch the active state and obtain a tenant code.
 */
using PribeVik.Application.Ten.Services.Dtos;
using PribeVik.Common.Models.Responses;

namespace PribeVik.Application.Ten.Interfaces;

public interface ITenantService
{
    /// <summary>
    /// When ownerUserId is null, TenantService links the current user to the new tenant instead.
    /// </summary>
    Task<Response<CreateTenantResDto>> CreateTenantAsync(CreateTenantReqDto request, long? ownerUserId);
    Task<Response<CreateTenantResDto>> GetTenantByIdAsync(long id);
    Task<Response<CreateTenantResDto>> GetTenantByDomainAsync(string domain);
    Task<Response<CreateTenantResDto>> GetTenantByCodeAsync(string code);
    Task<Response<List<CreateTenantResDto>>> GetAllTenantsAsync();
    Task<Response<bool>> UpdateTenantAsync(long id, CreateTenantReqDto request);
    Task<Response<bool>> DeleteTenantAsync(long id);
    Task<Response<bool>> ActivateTenantAsync(long id);
    Task<Response<bool>> DeactivateTenantAsync(long id);
    Task<Response<GetTenantCodeResDto>> GetOrCreateTenantCodeAsync(long id);
}
