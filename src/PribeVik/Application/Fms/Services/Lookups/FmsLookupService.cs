/*
 * Serves the FMS drop-down lists in one response shape. Enum lookups are built in memory by
 * LookupItemDto.FromEnum and wrapped in an already-completed task. Bank account and GL account
 * lookups query the database and label each row by joining two fields with " - ".
 */
using Microsoft.EntityFrameworkCore;
using PribeVik.Application.Fms.Interfaces;
using PribeVik.Application.Fms.Services.Lookups.Dtos;
using PribeVik.Common.Models;
using PribeVik.Common.Models.Responses;
using PribeVik.Domain.Fms;
using PribeVik.Infrastructure.Persistence;

namespace PribeVik.Application.Fms.Services.Lookups;

public class FmsLookupService(ApplicationDbContext db) : IFmsLookupService
{
    private static Response<List<FmsLookupItemDto>> Ok(List<FmsLookupItemDto> items) => Response<List<FmsLookupItemDto>>.Success(items, "Lookup retrieved successfully");
    /// <summary>
    /// The struct, Enum constraint limits T to enum types. No database call is made, so the task is
    /// returned already finished.
    /// </summary>
    private static Task<Response<List<FmsLookupItemDto>>> FromEnum<T>() where T : struct, Enum => Task.FromResult(Ok(LookupItemDto.FromEnum<T, FmsLookupItemDto>()));

    public Task<Response<List<FmsLookupItemDto>>> GetBankAccountTypesAsync() => FromEnum<BankAccountType>();
    public Task<Response<List<FmsLookupItemDto>>> GetPaymentStatusesAsync() => FromEnum<PaymentStatus>();
    public Task<Response<List<FmsLookupItemDto>>> GetPaymentInstrumentMethodsAsync() => FromEnum<PaymentInstrumentMethod>();
    public Task<Response<List<FmsLookupItemDto>>> GetPaymentClearingStatusesAsync() => FromEnum<PaymentClearingStatus>();
    public Task<Response<List<FmsLookupItemDto>>> GetGlAccountTypesAsync() => FromEnum<GlAccountType>();
    public Task<Response<List<FmsLookupItemDto>>> GetGlPeriodStatusesAsync() => FromEnum<GlPeriodStatus>();
    public Task<Response<List<FmsLookupItemDto>>> GetGlJournalSourceTypesAsync() => FromEnum<GlJournalSourceType>();
    public Task<Response<List<FmsLookupItemDto>>> GetGlJournalStatusesAsync() => FromEnum<GlJournalStatus>();
    public Task<Response<List<FmsLookupItemDto>>> GetPaymentMethodsAsync() => FromEnum<PaymentMethod>();

    /// <summary>
    /// There is no IsActive filter, so inactive accounts are listed too. The label reads as the
    /// bank name, " - ", then the account number.
    /// </summary>
    public async Task<Response<List<FmsLookupItemDto>>> GetBankAccountsAsync() =>
        Ok(await db.BankAccounts.Select(b => new FmsLookupItemDto { Id = b.Id, Name = b.BankName + " - " + b.AccountNumber }).ToListAsync());

    /// <summary>
    /// The label is the code and then the name, for example "1000 - Cash".
    /// </summary>
    public async Task<Response<List<FmsLookupItemDto>>> GetGlAccountsAsync() =>
        Ok(await db.GlAccounts.Select(a => new FmsLookupItemDto { Id = a.Id, Name = a.Code + " - " + a.Name }).ToListAsync());
}
