/*
 * Reads widget content by widget zone: anywhere sliders and JCarousels for several zones at once,
 * and sale-of-the-day offers and HTML widgets for one zone. It also reads attachments for a
 * product. Optional ids and image sizes default to 0, and how 0 is read is left to the
 * implementation.
 */
using DalvoZo.Core.Models.SevenSpikes;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace DalvoZo.Core.Services.SevenSpikes
{
    public interface ISevenSpikesService
    {
        Task<IList<AnywhereSlidersModel>> GetAnywhereSlidersByWidgetZonesAsync(IEnumerable<string> widgetZones, int imageSize = 0);
        Task<IList<JCarouselsModel>> GetJCarouselsByWidgetZonesAsync(IEnumerable<string> widgetZones, int productId = 0, int imageSize = 0);
        Task<IList<SaleOfTheDayOfferModel>> GetSaleOfTheDayOffersByWidgetZoneAsync(string widgetZone, int imageSize = 0);
        Task<HtmlWidgetsPublicFullModel> GetHtmlByWidgetZoneAsync(string widgetZone, int productId = 0, int categoryId = 0, int manufacturerId = 0, int topicId = 0);
        Task<AttachmentPublicFullModel> GetAttachmentsAsync(int productId);
    }
}
