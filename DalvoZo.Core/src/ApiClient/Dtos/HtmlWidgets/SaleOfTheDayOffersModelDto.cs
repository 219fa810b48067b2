/*
 * Response listing sale-of-the-day offers, each a SaleOfTheDayOfferModelDto with its own products.
 */
using System.Collections.Generic;

namespace DalvoZo.Core.ApiClient.Dtos.HtmlWidgets
{
    public sealed record SaleOfTheDayOffersModelDto : BaseDto
    {
        public List<SaleOfTheDayOfferModelDto> SaleOfTheDayOffers { get; set; }
    }
}
