/*
 * Tenant CRUD on the shared CrudService, plus owner linking, lookups by domain or code, activation
 * and code generation. Validate guards create and update against duplicate domains and codes;
 * creation forces the tenant active and then records an access row for its owner, which
 * TenantSwitchService reads when deciding who may switch in. Delete refuses the caller's own
 * tenant.
 */
using Mapster;
using Microsoft.EntityFrameworkCore;
using PribeVik.Application.Common.Services;
using PribeVik.Application.Iam.Interfaces;
using PribeVik.Application.Ten.Interfaces;
using PribeVik.Application.Ten.Services.Dtos;
using PribeVik.Common.Models.Responses;
using PribeVik.Domain.Iam;
using PribeVik.Domain.Ten;
using PribeVik.Infrastructure.Persistence;

namespace PribeVik.Application.Ten.Services.Tenants;

public class TenantService(ApplicationDbContext db, ICurrentUserService currentUser) : CrudService<Tenant>(db, "Tenant"), ITenantService
{
    /// <summary>
    /// Domain is checked before code, and blank values skip their check, so several tenants may
    /// leave either empty; excluding the tenant's own Id lets an update keep its values.
    /// </summary>
    private async Task<string> Validate(Tenant t) =>
        !string.IsNullOrEmpty(t.Domain) && await Set.AnyAsync(x => x.Id != t.Id && x.Domain == t.Domain) ? "Domain already exists"
        : !string.IsNullOrEmpty(t.Code) && await Set.AnyAsync(x => x.Id != t.Id && x.Code == t.Code) ? "Code already exists" : null;

    public async Task<Response<CreateTenantResDto>> CreateTenantAsync(CreateTenantReqDto request, long? ownerUserId)
    {
        var tenant = request.Adapt<Tenant>();
        // New tenants always start active.
        tenant.IsActive = true;
        var response = await CreateAsync<CreateTenantResDto>(tenant, Validate);
        // On a validation failure no access row is written.
        if (!response.IsSuccess) return response;
        // A null ownerUserId falls back to the current user.
        Db.UserTenantAccesses.Add(new UserTenantAccess { UserId = ownerUserId ?? currentUser.UserId, TenantId = tenant.Id });
        await Db.SaveChangesAsync();
        return response;
    }

    public Task<Response<CreateTenantResDto>> GetTenantByIdAsync(long id) => GetByIdAsync<CreateTenantResDto>(id);

    public Task<Response<CreateTenantResDto>> GetTenantByDomainAsync(string domain) => Find(t => t.Domain == domain);

    public Task<Response<CreateTenantResDto>> GetTenantByCodeAsync(string code) => Find(t => t.Code == code);

    private async Task<Response<CreateTenantResDto>> Find(System.Linq.Expressions.Expression<Func<Tenant, bool>> filter)
    {
        // Projects to the response type inside the query and returns the first matching tenant, or
        // the not-found failure.
        var tenant = await Set.Where(filter).ProjectToType<CreateTenantResDto>().FirstOrDefaultAsync();
        return tenant == null ? Response<CreateTenantResDto>.Failure(NotFound) : Response<CreateTenantResDto>.Success(tenant, "Tenant retrieved successfully");
    }

    public async Task<Response<List<CreateTenantResDto>>> GetAllTenantsAsync() =>
        Response<List<CreateTenantResDto>>.Success(await Set.OrderByDescending(t => t.Id).ProjectToType<CreateTenantResDto>().ToListAsync(), "Tenants retrieved successfully");

    public Task<Response<bool>> UpdateTenantAsync(long id, CreateTenantReqDto request) => UpdateAsync(id, request, Validate);

    public Task<Response<bool>> DeleteTenantAsync(long id) =>
        DeleteAsync(id, t => Task.FromResult(t.Id == currentUser.TenantId ? "You cannot delete your own tenant" : null));

    public Task<Response<bool>> ActivateTenantAsync(long id) => SetActive(id, true);

    public Task<Response<bool>> DeactivateTenantAsync(long id) => SetActive(id, false);

    private async Task<Response<bool>> SetActive(long id, bool active)
    {
        // Shared by activate and deactivate; setting the value the tenant already has still saves
        // and succeeds.
        var tenant = await Set.FirstOrDefaultAsync(t => t.Id == id);
        if (tenant == null) return Response<bool>.Failure(NotFound);
        tenant.IsActive = active;
        await Db.SaveChangesAsync();
        return Response<bool>.Success(true, active ? "Tenant activated successfully" : "Tenant deactivated successfully");
    }

    public async Task<Response<GetTenantCodeResDto>> GetOrCreateTenantCodeAsync(long id)
    {
        var tenant = await Set.FirstOrDefaultAsync(t => t.Id == id);
        if (tenant == null) return Response<GetTenantCodeResDto>.Failure(NotFound);
        if (string.IsNullOrEmpty(tenant.Code))
        {
            // D4 pads the id to at least four digits: id 7 gives TEN-0007 and id 12345 gives
            // TEN-12345; once set, later calls return the stored code.
            tenant.Code = $"TEN-{id:D4}";
            await Db.SaveChangesAsync();
        }
        return Response<GetTenantCodeResDto>.Success(new GetTenantCodeResDto { TenantId = id, Code = tenant.Code }, "Tenant code retrieved successfully");
    }
}
