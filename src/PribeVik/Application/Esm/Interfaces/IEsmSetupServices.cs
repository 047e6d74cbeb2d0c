/*
 * Contracts for the setup services behind lands, blocks, streets, maps, map versions, plot sizes,
 * pricing rules, payment plans and dealers. Each interface has the same shape: create returns a
 * DTO with the new Id, then get by id, a paged list from a list request, and update and delete
 * returning a bool Response. Most also offer a report download that returns bytes. Where the
 * report request is shown, it extends the list request with a Format, so a report applies the same
 * filters as the list.
 */
using PribeVik.Common.Models.Responses;
using PribeVik.Application.Esm.Services.Dtos;
using PribeVik.Application.Esm.Services.Blocks.Dtos;
using PribeVik.Application.Esm.Services.BlockStreets.Dtos;
using PribeVik.Application.Esm.Services.Maps.Dtos;
using PribeVik.Application.Esm.Services.MapVersions.Dtos;
using PribeVik.Application.Esm.Services.PlotSizes.Dtos;
using PribeVik.Application.Esm.Services.PremiumRules.Dtos;
using PribeVik.Application.Esm.Services.BasePriceRules.Dtos;
using PribeVik.Application.Esm.Services.PaymentPlanConfigs.Dtos;
using PribeVik.Application.Esm.Services.Dealers.Dtos;

namespace PribeVik.Application.Esm.Interfaces;

/// <summary>
/// Lands have no report download, and their read DTOs use the ResponseDto naming instead of ResDto.
/// </summary>
public interface ILandService
{
    Task<Response<CreateLandResDto>> CreateLandAsync(CreateLandReqDto r);
    Task<Response<GetLandResponseDto>> GetLandByIdAsync(long id);
    Task<Response<ResponseListDto<GetLandListResponseDto>>> GetLandsAsync(GetLandListRequestDto r);
    Task<Response<bool>> UpdateLandAsync(long id, UpdateLandReqDto r);
    Task<Response<bool>> DeleteLandAsync(long id);
}

/// <summary>
/// Implemented by BlockService, which rejects a Code already held by another block and filters
/// lists by an optional LandId and a keyword.
/// </summary>
public interface IBlockService
{
    Task<Response<CreateBlockResDto>> CreateBlockAsync(CreateBlockReqDto r);
    Task<Response<GetBlockResDto>> GetBlockByIdAsync(long id);
    Task<Response<ResponseListDto<GetBlockListResDto>>> GetBlocksAsync(GetBlockListReqDto r);
    Task<Response<byte[]>> DownloadBlockReportAsync(BlockReportRequestDto r);
    Task<Response<bool>> UpdateBlockAsync(long id, UpdateBlockReqDto r);
    Task<Response<bool>> DeleteBlockAsync(long id);
}

/// <summary>
/// Implemented by BlockStreetService, whose list and report filter by an optional BlockId and match
/// the keyword against Name or Code.
/// </summary>
public interface IBlockStreetService
{
    Task<Response<CreateBlockStreetResDto>> CreateBlockStreetAsync(CreateBlockStreetReqDto r);
    Task<Response<GetBlockStreetResDto>> GetBlockStreetByIdAsync(long id);
    Task<Response<ResponseListDto<GetBlockStreetListResDto>>> GetBlockStreetsAsync(GetBlockStreetListReqDto r);
    Task<Response<byte[]>> DownloadBlockStreetReportAsync(BlockStreetReportRequestDto r);
    Task<Response<bool>> UpdateBlockStreetAsync(long id, UpdateBlockStreetReqDto r);
    Task<Response<bool>> DeleteBlockStreetAsync(long id);
}

/// <summary>
/// Maps offer the full set, including a report download.
/// </summary>
public interface IMapService
{
    Task<Response<CreateMapResDto>> CreateMapAsync(CreateMapReqDto r);
    Task<Response<GetMapResDto>> GetMapByIdAsync(long id);
    Task<Response<ResponseListDto<GetMapListResDto>>> GetMapsAsync(GetMapListReqDto r);
    Task<Response<byte[]>> DownloadMapReportAsync(MapReportRequestDto r);
    Task<Response<bool>> UpdateMapAsync(long id, UpdateMapReqDto r);
    Task<Response<bool>> DeleteMapAsync(long id);
}

/// <summary>
/// Map versions have no report download.
/// </summary>
public interface IMapVersionService
{
    Task<Response<CreateMapVersionResDto>> CreateMapVersionAsync(CreateMapVersionReqDto r);
    Task<Response<GetMapVersionResDto>> GetMapVersionByIdAsync(long id);
    Task<Response<ResponseListDto<GetMapVersionListResDto>>> GetMapVersionsAsync(GetMapVersionListReqDto r);
    Task<Response<bool>> UpdateMapVersionAsync(long id, UpdateMapVersionReqDto r);
    Task<Response<bool>> DeleteMapVersionAsync(long id);
}

/// <summary>
/// Plot sizes offer the full set, including a report download. Base price rules point to a plot
/// size through PlotSizeId.
/// </summary>
public interface IPlotSizeService
{
    Task<Response<CreatePlotSizeResDto>> CreatePlotSizeAsync(CreatePlotSizeReqDto r);
    Task<Response<GetPlotSizeResDto>> GetPlotSizeByIdAsync(long id);
    Task<Response<ResponseListDto<GetPlotSizeListResDto>>> GetPlotSizesAsync(GetPlotSizeListReqDto r);
    Task<Response<byte[]>> DownloadPlotSizeReportAsync(PlotSizeReportRequestDto r);
    Task<Response<bool>> UpdatePlotSizeAsync(long id, UpdatePlotSizeReqDto r);
    Task<Response<bool>> DeletePlotSizeAsync(long id);
}

/// <summary>
/// Premium rules offer a report download. BookingService adds up the PremiumPercentage of each
/// active rule whose FeatureType matches one of the plot file's features.
/// </summary>
public interface IPremiumRuleService
{
    Task<Response<CreatePremiumRuleResDto>> CreatePremiumRuleAsync(CreatePremiumRuleReqDto r);
    Task<Response<GetPremiumRuleResDto>> GetPremiumRuleByIdAsync(long id);
    Task<Response<ResponseListDto<GetPremiumRuleListResDto>>> GetPremiumRulesAsync(GetPremiumRuleListReqDto r);
    Task<Response<byte[]>> DownloadPremiumRuleReportAsync(PremiumRuleReportRequestDto r);
    Task<Response<bool>> UpdatePremiumRuleAsync(long id, UpdatePremiumRuleReqDto r);
    Task<Response<bool>> DeletePremiumRuleAsync(long id);
}

/// <summary>
/// Implemented by BasePriceRuleService. BookingService uses the rules stored here to price a plot
/// file when it is booked.
/// </summary>
public interface IBasePriceRuleService
{
    Task<Response<CreateBasePriceRuleResDto>> CreateBasePriceRuleAsync(CreateBasePriceRuleReqDto r);
    Task<Response<GetBasePriceRuleResDto>> GetBasePriceRuleByIdAsync(long id);
    Task<Response<ResponseListDto<GetBasePriceRuleListResDto>>> GetBasePriceRulesAsync(GetBasePriceRuleListReqDto r);
    Task<Response<byte[]>> DownloadBasePriceRuleReportAsync(BasePriceRuleReportRequestDto r);
    Task<Response<bool>> UpdateBasePriceRuleAsync(long id, UpdateBasePriceRuleReqDto r);
    Task<Response<bool>> DeleteBasePriceRuleAsync(long id);
}

/// <summary>
/// Payment plan configs have no report download. BookingService reads their installment count, down
/// payment percentage and interval when it builds vouchers.
/// </summary>
public interface IPaymentPlanConfigService
{
    Task<Response<CreatePaymentPlanConfigResDto>> CreatePaymentPlanConfigAsync(CreatePaymentPlanConfigReqDto r);
    Task<Response<GetPaymentPlanConfigResDto>> GetPaymentPlanConfigByIdAsync(long id);
    Task<Response<ResponseListDto<GetPaymentPlanConfigListResDto>>> GetPaymentPlanConfigsAsync(GetPaymentPlanConfigListReqDto r);
    Task<Response<bool>> UpdatePaymentPlanConfigAsync(long id, UpdatePaymentPlanConfigReqDto r);
    Task<Response<bool>> DeletePaymentPlanConfigAsync(long id);
}

/// <summary>
/// Dealers offer the full set, including a report download.
/// </summary>
public interface IDealerService
{
    Task<Response<CreateDealerResDto>> CreateDealerAsync(CreateDealerReqDto r);
    Task<Response<GetDealerResDto>> GetDealerByIdAsync(long id);
    Task<Response<ResponseListDto<GetDealerListResDto>>> GetDealersAsync(GetDealerListReqDto r);
    Task<Response<byte[]>> DownloadDealerReportAsync(DealerReportRequestDto r);
    Task<Response<bool>> UpdateDealerAsync(long id, UpdateDealerReqDto r);
    Task<Response<bool>> DeleteDealerAsync(long id);
}
