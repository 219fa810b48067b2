/*
 * Reads catalogue-widget data such as filters, filtered products, sliders, HTML widgets,
 * carousels, daily offers and product attachments. Each method fills an ApiDefaults endpoint
 * template with string.Format or adds query parameters, then calls the base class's RequestAsync
 * with GET or POST. Methods that return lists unwrap a wrapper model and substitute an empty list
 * when the model is null, but keep the status. Every method catches all exceptions and returns
 * ApiDefaults.ClientExceptionStatusCode with null, so in that case callers get null rather than an
 * empty collection.
 */
using System.Collections.Generic;
using System.Net;
using System.Threading.Tasks;
using DalvoZo.Core.ApiClient.Dtos.HtmlWidgets;
using DalvoZo.Core.ApiClient.Dtos.SevenSpikes;
using DalvoZo.Core.ApiClient.Services.Account;
using RestSharp;
using RestSharp.Authenticators;

namespace DalvoZo.Core.ApiClient.Services.SevenSpikes
{
    public sealed class SevenSpikesApiService : BaseApiService, ISevenSpikesApiService
    {
        #region Fields

        #endregion

        #region Ctor

        public SevenSpikesApiService(IAccountApiService accountApiService) : base(accountApiService)
        {
        }

        #endregion

        #region Methods

        /// <summary>
        /// The ids default to 0 when a caller has no category, manufacturer or vendor context.
        /// </summary>
        public async Task<(HttpStatusCode, FilterGroupModelDto)> GetFilterOptionsAsync(string widgetZone, int categoryId = 0, int manufacturerId = 0, int vendorId = 0)
        {
            try
            {
                // The arguments fill the template's placeholders in order: widget zone, category,
                // manufacturer, vendor. Reordering them here or in the template sends values to
                // the wrong slots.
                return await RequestAsync<FilterGroupModelDto>(string.Format(ApiDefaults.GetFilterOptionsEndpoint, widgetZone, categoryId, manufacturerId, vendorId), Method.Get);
            }
            catch
            {
                return (ApiDefaults.ClientExceptionStatusCode, null);
            }
        }

        public async Task<(HttpStatusCode, ProductsModelDto)> GetFilteredProductsAsync(FilteredProductsModelDto filteredProductsModel, int imageSize = 0)
        {
            try
            {
                // The image size goes into the URL, and the filter model is posted as the body.
                return await RequestAsync<ProductsModelDto>(string.Format(ApiDefaults.GetFilteredProductsEndpoint, imageSize), Method.Post, filteredProductsModel);
            }
            catch
            {
                return (ApiDefaults.ClientExceptionStatusCode, null);
            }
        }

        public async Task<(HttpStatusCode, IList<WidgetZoneAnywhereSlidersModelDto>)> GetAnywhereSlidersByWidgetZonesAsync(IEnumerable<string> widgetZones, int imageSize = 0)
        {
            try
            {
                // Here the image size goes in a query parameter rather than the endpoint template.
                var queryParameters = new List<QueryParameter>
                {
                    new QueryParameter("imageSize", imageSize.ToString(), true)
                };

                // The widget-zone names are posted as the body, and the response wraps the sliders
                // in a single model.
                var response = await RequestAsync<WidgetZonesAnywhereSlidersModelDto>(ApiDefaults.GetAnywhereSlidersByWidgetZonesEndpoint, Method.Post, widgetZones, queryParameters);

                (HttpStatusCode status, WidgetZonesAnywhereSlidersModelDto widgetZonesAnywhereSlidersModel) = response;
                // A null model, for example from a failed request, yields an empty list paired
                // with the real status, so callers must check the status as well as the list.
                return (status, widgetZonesAnywhereSlidersModel?.WidgetSliders ?? new List<WidgetZoneAnywhereSlidersModelDto>());
            }
            catch
            {
                // Unlike the null-model path, an exception gives null, not an empty list.
                return (ApiDefaults.ClientExceptionStatusCode, null);
            }
        }

        public async Task<(HttpStatusCode, HtmlWidgetsPublicFullModelDto)> GetHtmlByWidgetZoneAsync(string widgetZone, int productId = 0, int categoryId = 0, int manufacturerId = 0, int topicId = 0)
        {
            try
            {
                return await RequestAsync<HtmlWidgetsPublicFullModelDto>(string.Format(ApiDefaults.GetHtmlByWidgetZoneEndpoint, widgetZone, productId, categoryId, manufacturerId, topicId), Method.Get);
            }
            catch
            {
                return (ApiDefaults.ClientExceptionStatusCode, null);
            }
        }

        public async Task<(HttpStatusCode, IList<WidgetZoneJCarouselsModelDto>)> GetJCarouselsByWidgetZonesAsync(IEnumerable<string> widgetZones, int productId = 0, int imageSize = 0)
        {
            try
            {
                // The template takes the product id first and the image size second, matching the
                // order of this call.
                var endpoint = string.Format(ApiDefaults.GetJCarouselsByWidgetsZonesEndpoint, productId, imageSize);

                var response = await RequestAsync<WidgetZonesJCarouselsModelDto>(endpoint, Method.Post, widgetZones);

                (HttpStatusCode status, WidgetZonesJCarouselsModelDto widgetZonesJCarouselsModelDto) = response;
                // A missing model or a null Carousels list falls back to an empty list.
                return (status, widgetZonesJCarouselsModelDto?.Carousels ?? new List<WidgetZoneJCarouselsModelDto>());
            }
            catch
            {
                return (ApiDefaults.ClientExceptionStatusCode, null);
            }
        }

        public async Task<(HttpStatusCode, IList<SaleOfTheDayOfferModelDto>)> GetSaleOfTheDayOffersByWidgetZoneAsync(string widgetZone, int imageSize = 0)
        {
            try
            {
                // Widget zone and image size both go into the GET endpoint template, in that
                // order.
                var response = await RequestAsync<SaleOfTheDayOffersModelDto>(string.Format(ApiDefaults.GetSaleOfTheDayByWidgetZoneEndpoint, widgetZone, imageSize), Method.Get);

                (HttpStatusCode status, SaleOfTheDayOffersModelDto saleOfTheDayOffersModelDto) = response;
                return (status, saleOfTheDayOffersModelDto?.SaleOfTheDayOffers ?? new List<SaleOfTheDayOfferModelDto>());
            }
            catch
            {
                return (ApiDefaults.ClientExceptionStatusCode, null);
            }
        }

        public async Task<(HttpStatusCode, AttachmentPublicFullDto)> GetAttachments(int productId)
        {
            try
            {
                // The product id goes into the path, and the widget zone is fixed to
                // "productdetails_before_collateral" rather than taken from the caller.
                var response = await RequestAsync<AttachmentPublicFullDto>(string.Format(ApiDefaults.GetProductAttachmentsEndpoint, productId), Method.Get, queryParameters: new[]
                {
                    new QueryParameter("widgetZone", "productdetails_before_collateral", true)
                });

                (HttpStatusCode statusCode, AttachmentPublicFullDto attachmentPublicFullDto) = response;
                // A null DTO is replaced by a new, empty AttachmentPublicFullDto, so only the
                // exception path returns null.
                return (statusCode, attachmentPublicFullDto ?? new AttachmentPublicFullDto());
            }
            catch
            {
                return (ApiDefaults.ClientExceptionStatusCode, null);
            }
        }

        #endregion
    }
}
