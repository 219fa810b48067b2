/*
 * Carries gift-selection data to the client: the cart subtotal, the subtotal for the next gift and
 * progress toward it, the list of subtotals, and the gifts themselves, each with its price,
 * subtotal, picture and review summary. Most amounts come twice, as text and as a decimal.
 */
using DalvoZo.Core.ApiClient.Dtos.Catalog;
using DalvoZo.Core.ApiClient.Dtos.Product;
using System.Collections.Generic;

namespace DalvoZo.Core.ApiClient.Dtos.Gifts
{
    public sealed record GiftsModelDto : ModelDto
    {
        public string SubTotal { get; set; }
        public decimal SubTotalValue { get; set; }
        public string NextGiftShoppingCartSubtotal { get; set; }
        /// <summary>
        /// Nullable, unlike the other amounts, so a missing value stays distinct from zero.
        /// </summary>
        public decimal? NextGiftShoppingCartSubtotalValue { get; set; }
        public string NextGiftShoppingCartSubtotalProgress { get; set; }
        public string CurrencySymbol { get; set; }
        public IList<string> ShoppingCartSubtotals { get; set; }
        public IList<decimal> ShoppingCartSubtotalValues { get; set; }
        public IList<GiftModelDto> Gifts { get; set; }

        /// <summary>
        /// The lists start empty so callers can append without null checks, though the public
        /// setters still allow replacing them.
        /// </summary>
        public GiftsModelDto()
        {
            ShoppingCartSubtotals = new List<string>();
            ShoppingCartSubtotalValues = new List<decimal>();
            Gifts = new List<GiftModelDto>();
        }

        public sealed record GiftModelDto : EntityModelDto
        {
            public string Name { get; set; }
            public string SeName { get; set; }
            public string Price { get; set; }
            public decimal PriceValue { get; set; }
            public string AttributeDescription { get; set; }
            public bool Selected { get; set; }
            public string ShoppingCartSubtotal { get; set; }
            public decimal ShoppingCartSubtotalValue { get; set; }
            public PictureModelDto DefaultPictureModel { get; set; }
            public ProductReviewOverviewModelDto ReviewOverviewModel { get; set; }
        }
    }
}
