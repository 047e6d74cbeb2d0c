/*
 * Contract for finance lookup lists, where each method returns FmsLookupItemDto items of one kind.
 * Most cover types, statuses and methods, while GetBankAccountsAsync and GetGlAccountsAsync list
 * the accounts themselves.
 */
using PribeVik.Application.Fms.Services.Lookups.Dtos;
using PribeVik.Common.Models.Responses;

namespace PribeVik.Application.Fms.Interfaces;

public interface IFmsLookupService
{
    Task<Response<List<FmsLookupItemDto>>> GetBankAccountTypesAsync();
    Task<Response<List<FmsLookupItemDto>>> GetPaymentStatusesAsync();
    Task<Response<List<FmsLookupItemDto>>> GetPaymentInstrumentMethodsAsync();
    Task<Response<List<FmsLookupItemDto>>> GetPaymentClearingStatusesAsync();
    Task<Response<List<FmsLookupItemDto>>> GetGlAccountTypesAsync();
    Task<Response<List<FmsLookupItemDto>>> GetGlPeriodStatusesAsync();
    Task<Response<List<FmsLookupItemDto>>> GetGlJournalSourceTypesAsync();
    Task<Response<List<FmsLookupItemDto>>> GetGlJournalStatusesAsync();
    Task<Response<List<FmsLookupItemDto>>> GetPaymentMethodsAsync();
    Task<Response<List<FmsLookupItemDto>>> GetBankAccountsAsync();
    Task<Response<List<FmsLookupItemDto>>> GetGlAccountsAsync();
}
