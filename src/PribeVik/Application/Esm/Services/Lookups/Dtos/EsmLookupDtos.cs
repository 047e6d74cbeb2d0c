/*
 * Response shapes for dropdown lookups. Most reuse LookupItemDto unchanged, with one class per
 * lookup so that each endpoint has its own type.
 */
using PribeVik.Common.Models;

namespace PribeVik.Application.Esm.Services.Lookups.Dtos;

public class FeatureTypeLookupResDto : LookupItemDto;
public class VoucherTypeLookupResDto : LookupItemDto;
public class VoucherStatusLookupResDto : LookupItemDto;
public class PlotFileStatusLookupResDto : LookupItemDto;
public class PlotUseTypeLookupResDto : LookupItemDto;

public class PlotFileLookupResDto
{
    public long Id { get; set; }
    public string FileNo { get; set; }
}

public class BlockLookupResDto : LookupItemDto;

/// <summary>
/// BlockId ties each street to its block, matching the blockId filter in
/// GetBlockStreetsLookupAsync.
/// </summary>
public class BlockStreetLookupResDto : LookupItemDto
{
    public long BlockId { get; set; }
}

public class PaymentPlanLookupResDto : LookupItemDto;

public class CustomerLookupResDto
{
    public long Id { get; set; }
    public string DisplayName { get; set; }
    public string CNIC { get; set; }
}
