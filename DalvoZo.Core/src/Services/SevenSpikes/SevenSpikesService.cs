/*
 * Loads widget content for the storefront, such as sliders, carousels, sale offers, HTML widgets
 * and product attachments, from the SevenSpikes API client. Every method makes one API call and
 * throws CustomException with the generic message unless the status is 200 OK and the payload is
 * non-null. It then maps the DTO through App.Mapper. If the mapper yields null, an empty list or a
 * new model is returned instead, so a successful call never hands callers null. No state is shared
 * beyond the injected client.
 */
using AutoMapper;
using DalvoZo.Core.ApiClient.Services.SevenSpikes;
using DalvoZo.Core.Helpers;
using DalvoZo.Core.Models.SevenSpikes;
using System.Collections.Generic;
using System.Net;
using System.Threading.Tasks;

namespace DalvoZo.Core.Services.SevenSpikes
{
    public sealed class SevenSpikesService : ISevenSpikesService
    {
        private readonly ISevenSpikesApiService sevenSpikesApiService;

        public SevenSpikesService(ISevenSpikesApiService sevenSpikesApiService)
        {
            this.sevenSpikesApiService = sevenSpikesApiService;
        }

        /// <summary>
        /// Several widget zones go out in one request, and the mapped result holds sliders for all
        /// of them in a single list.
        /// </summary>
        public async Task<IList<AnywhereSlidersModel>> GetAnywhereSlidersByWidgetZonesAsync(
            IEnumerable<string> widgetZones,
            int imageSize = 0)
        {
            var (responseCode, widgetZoneAnywhereSlidersModelDto) =
                await sevenSpikesApiService.GetAnywhereSlidersByWidgetZonesAsync(widgetZones, imageSize);

            if (responseCode != HttpStatusCode.OK || widgetZoneAnywhereSlidersModelDto == null)
            {
                throw new CustomException(Defaults.GenericErrorMessage);
            }

            // The fallback keeps callers from null checks: a null mapping result becomes an empty
            // list.
            return App.Mapper.Map<IList<AnywhereSlidersModel>>(widgetZoneAnywhereSlidersModelDto) ??
                   new List<AnywhereSlidersModel>();
        }

        /// <summary>
        /// A productId of 0 is forwarded as is, like imageSize, and is not treated specially here.
        /// </summary>
        public async Task<IList<JCarouselsModel>> GetJCarouselsByWidgetZonesAsync(
            IEnumerable<string> widgetZones,
            int productId = 0,
            int imageSize = 0)
        {
            var (responseCode, widgetZoneJCarouselsModelDto) =
                await sevenSpikesApiService.GetJCarouselsByWidgetZonesAsync(widgetZones, productId, imageSize);

            if (responseCode != HttpStatusCode.OK || widgetZoneJCarouselsModelDto == null)
            {
                throw new CustomException(Defaults.GenericErrorMessage);
            }

            return App.Mapper.Map<IList<JCarouselsModel>>(widgetZoneJCarouselsModelDto) ??
                   new List<JCarouselsModel>();
        }

        public async Task<IList<SaleOfTheDayOfferModel>> GetSaleOfTheDayOffersByWidgetZoneAsync(string widgetZone,
            int imageSize = 0)
        {
            var (responseCode, saleOfTheDayOfferModelDto) =
                await sevenSpikesApiService.GetSaleOfTheDayOffersByWidgetZoneAsync(widgetZone, imageSize);

            if (responseCode != HttpStatusCode.OK || saleOfTheDayOfferModelDto == null)
            {
                throw new CustomException(Defaults.GenericErrorMessage);
            }

            return App.Mapper.Map<IList<SaleOfTheDayOfferModel>>(saleOfTheDayOfferModelDto) ??
                   new List<SaleOfTheDayOfferModel>();
        }

        /// <summary>
        /// The four context ids default to 0 and are forwarded unchanged, so the API receives the
        /// zone plus whichever page context the caller supplies.
        /// </summary>
        public async Task<HtmlWidgetsPublicFullModel> GetHtmlByWidgetZoneAsync(string widgetZone, int productId = 0,
            int categoryId = 0, int manufacturerId = 0, int topicId = 0)
        {
            var (responseCode, htmlWidgetsPublicFullModelDto) =
                await sevenSpikesApiService.GetHtmlByWidgetZoneAsync(widgetZone, productId, categoryId,
                    manufacturerId, topicId);

            if (responseCode != HttpStatusCode.OK || htmlWidgetsPublicFullModelDto == null)
            {
                throw new CustomException(Defaults.GenericErrorMessage);
            }

            return App.Mapper.Map<HtmlWidgetsPublicFullModel>(htmlWidgetsPublicFullModelDto) ??
                   new HtmlWidgetsPublicFullModel();
        }

        public async Task<AttachmentPublicFullModel> GetAttachmentsAsync(int productId)
        {
            var (responseCode, attachmentPublicFullModelDto) = await sevenSpikesApiService.GetAttachments(productId);
            
            if (responseCode != HttpStatusCode.OK || attachmentPublicFullModelDto == null)
            {
                throw new CustomException(Defaults.GenericErrorMessage);
            }

            // A null mapping result is replaced by an empty model, matching the list methods
            // above.
            return App.Mapper.Map<AttachmentPublicFullModel>(attachmentPublicFullModelDto) ??
                   new AttachmentPublicFullModel();
        }
    }
}
