/*
 * Lookup entry for FMS drop-downs, with the shape of the shared LookupItemDto.
 */
using PribeVik.Common.Models;

namespace PribeVik.Application.Fms.Services.Lookups.Dtos;

public class FmsLookupItemDto : LookupItemDto;
