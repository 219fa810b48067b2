/*
 * Declares the calls that read widget content by widget zone: filter options and filtered
 * products, anywhere sliders, HTML widgets, carousels, sale-of-the-day offers, and product
 * attachments. Single-zone calls take one zone string, while the slider and carousel calls take a
 * sequence of zones and return a list of per-zone models.
 */
using DalvoZo.Core.ApiClient.Dtos.HtmlWidgets;
using DalvoZo.Core.ApiClient.Dtos.SevenSpikes;
using System.Collections.Generic;
using System.Net;
using System.Threading.Tasks;

namespace DalvoZo.Core.ApiClient.Services.SevenSpikes
{
    public interface ISevenSpikesApiService
    {
        /// <summary>
        /// categoryId, manufacturerId and vendorId default to 0, so callers pass only the ids that
        /// scope the filter.
        /// </summary>
        public Task<(HttpStatusCode, FilterGroupModelDto)> GetFilterOptionsAsync(string widgetZone, int categoryId = 0, int manufacturerId = 0, int vendorId = 0);
        public Task<(HttpStatusCode, ProductsModelDto)> GetFilteredProductsAsync(FilteredProductsModelDto filteredProductsModel, int imageSize = 0);
        public Task<(HttpStatusCode, IList<WidgetZoneAnywhereSlidersModelDto>)> GetAnywhereSlidersByWidgetZonesAsync(IEnumerable<string> widgetZones, int imageSize = 0);
        /// <summary>
        /// All four entity ids are optional with a default of 0, so only widgetZone is required.
        /// </summary>
        public Task<(HttpStatusCode, HtmlWidgetsPublicFullModelDto)> GetHtmlByWidgetZoneAsync(string widgetZone, int productId = 0, int categoryId = 0, int manufacturerId = 0, int topicId = 0);
        public Task<(HttpStatusCode, IList<WidgetZoneJCarouselsModelDto>)> GetJCarouselsByWidgetZonesAsync(IEnumerable<string> widgetZones, int productId = 0, int imageSize = 0);
        public Task<(HttpStatusCode, IList<SaleOfTheDayOfferModelDto>)> GetSaleOfTheDayOffersByWidgetZoneAsync(string widgetZone, int imageSize = 0);
        public Task<(HttpStatusCode, AttachmentPublicFullDto)> GetAttachments(int productId);
    }
}
