/*
 * Contract for listing the tenants a user can reach, checking a switch and performing one, which
 * yields a string.
 */
using PribeVik.Common.Models.Responses;

namespace PribeVik.Application.Iam.Interfaces;

public interface ITenantSwitchService
{
    Task<Response<List<long>>> GetAccessibleTenantsAsync(long userId);
    Task<Response<bool>> CanSwitchTenantAsync(long userId, long tenantId);
    Task<Response<string>> SwitchTenantAsync(long userId, long tenantId);
}
