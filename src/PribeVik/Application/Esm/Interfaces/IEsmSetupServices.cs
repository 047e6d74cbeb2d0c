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

public interface ILandService
{
    Task<Response<CreateLandResDto>> CreateLandAsync(CreateLandReqDto request);
    Task<Response<GetLandResponseDto>> GetLandByIdAsync(long id);
    Task<Response<ResponseListDto<GetLandListResponseDto>>> GetLandsAsync(GetLandListRequestDto request);
    Task<Response<bool>> UpdateLandAsync(long id, UpdateLandReqDto request);
    Task<Response<bool>> DeleteLandAsync(long id);
}

public interface IBlockService
{
    Task<Response<CreateBlockResDto>> CreateBlockAsync(CreateBlockReqDto request);
    Task<Response<GetBlockResDto>> GetBlockByIdAsync(long id);
    Task<Response<ResponseListDto<GetBlockListResDto>>> GetBlocksAsync(GetBlockListReqDto request);
    Task<Response<byte[]>> DownloadBlockReportAsync(BlockReportRequestDto request);
    Task<Response<bool>> UpdateBlockAsync(long id, UpdateBlockReqDto request);
    Task<Response<bool>> DeleteBlockAsync(long id);
}

public interface IBlockStreetService
{
    Task<Response<CreateBlockStreetResDto>> CreateBlockStreetAsync(CreateBlockStreetReqDto request);
    Task<Response<GetBlockStreetResDto>> GetBlockStreetByIdAsync(long id);
    Task<Response<ResponseListDto<GetBlockStreetListResDto>>> GetBlockStreetsAsync(GetBlockStreetListReqDto request);
    Task<Response<byte[]>> DownloadBlockStreetReportAsync(BlockStreetReportRequestDto request);
    Task<Response<bool>> UpdateBlockStreetAsync(long id, UpdateBlockStreetReqDto request);
    Task<Response<bool>> DeleteBlockStreetAsync(long id);
}

public interface IMapService
{
    Task<Response<CreateMapResDto>> CreateMapAsync(CreateMapReqDto request);
    Task<Response<GetMapResDto>> GetMapByIdAsync(long id);
    Task<Response<ResponseListDto<GetMapListResDto>>> GetMapsAsync(GetMapListReqDto request);
    Task<Response<byte[]>> DownloadMapReportAsync(MapReportRequestDto request);
    Task<Response<bool>> UpdateMapAsync(long id, UpdateMapReqDto request);
    Task<Response<bool>> DeleteMapAsync(long id);
}

public interface IMapVersionService
{
    Task<Response<CreateMapVersionResDto>> CreateMapVersionAsync(CreateMapVersionReqDto request);
    Task<Response<GetMapVersionResDto>> GetMapVersionByIdAsync(long id);
    Task<Response<ResponseListDto<GetMapVersionListResDto>>> GetMapVersionsAsync(GetMapVersionListReqDto request);
    Task<Response<bool>> UpdateMapVersionAsync(long id, UpdateMapVersionReqDto request);
    Task<Response<bool>> DeleteMapVersionAsync(long id);
}

public interface IPlotSizeService
{
    Task<Response<CreatePlotSizeResDto>> CreatePlotSizeAsync(CreatePlotSizeReqDto request);
    Task<Response<GetPlotSizeResDto>> GetPlotSizeByIdAsync(long id);
    Task<Response<ResponseListDto<GetPlotSizeListResDto>>> GetPlotSizesAsync(GetPlotSizeListReqDto request);
    Task<Response<byte[]>> DownloadPlotSizeReportAsync(PlotSizeReportRequestDto request);
    Task<Response<bool>> UpdatePlotSizeAsync(long id, UpdatePlotSizeReqDto request);
    Task<Response<bool>> DeletePlotSizeAsync(long id);
}

public interface IPremiumRuleService
{
    Task<Response<CreatePremiumRuleResDto>> CreatePremiumRuleAsync(CreatePremiumRuleReqDto request);
    Task<Response<GetPremiumRuleResDto>> GetPremiumRuleByIdAsync(long id);
    Task<Response<ResponseListDto<GetPremiumRuleListResDto>>> GetPremiumRulesAsync(GetPremiumRuleListReqDto request);
    Task<Response<byte[]>> DownloadPremiumRuleReportAsync(PremiumRuleReportRequestDto request);
    Task<Response<bool>> UpdatePremiumRuleAsync(long id, UpdatePremiumRuleReqDto request);
    Task<Response<bool>> DeletePremiumRuleAsync(long id);
}

public interface IBasePriceRuleService
{
    Task<Response<CreateBasePriceRuleResDto>> CreateBasePriceRuleAsync(CreateBasePriceRuleReqDto request);
    Task<Response<GetBasePriceRuleResDto>> GetBasePriceRuleByIdAsync(long id);
    Task<Response<ResponseListDto<GetBasePriceRuleListResDto>>> GetBasePriceRulesAsync(GetBasePriceRuleListReqDto request);
    Task<Response<byte[]>> DownloadBasePriceRuleReportAsync(BasePriceRuleReportRequestDto request);
    Task<Response<bool>> UpdateBasePriceRuleAsync(long id, UpdateBasePriceRuleReqDto request);
    Task<Response<bool>> DeleteBasePriceRuleAsync(long id);
}

public interface IPaymentPlanConfigService
{
    Task<Response<CreatePaymentPlanConfigResDto>> CreatePaymentPlanConfigAsync(CreatePaymentPlanConfigReqDto request);
    Task<Response<GetPaymentPlanConfigResDto>> GetPaymentPlanConfigByIdAsync(long id);
    Task<Response<ResponseListDto<GetPaymentPlanConfigListResDto>>> GetPaymentPlanConfigsAsync(GetPaymentPlanConfigListReqDto request);
    Task<Response<bool>> UpdatePaymentPlanConfigAsync(long id, UpdatePaymentPlanConfigReqDto request);
    Task<Response<bool>> DeletePaymentPlanConfigAsync(long id);
}

public interface IDealerService
{
    Task<Response<CreateDealerResDto>> CreateDealerAsync(CreateDealerReqDto request);
    Task<Response<GetDealerResDto>> GetDealerByIdAsync(long id);
    Task<Response<ResponseListDto<GetDealerListResDto>>> GetDealersAsync(GetDealerListReqDto request);
    Task<Response<byte[]>> DownloadDealerReportAsync(DealerReportRequestDto request);
    Task<Response<bool>> UpdateDealerAsync(long id, UpdateDealerReqDto request);
    Task<Response<bool>> DeleteDealerAsync(long id);
}
