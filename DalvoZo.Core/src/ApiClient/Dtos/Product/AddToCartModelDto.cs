/*
 * Add-to-cart settings for a product: entered quantity, an allowed-quantity option list, and flags
 * for disabled buy and wishlist buttons and for pre-order. The pre-order start time is nullable
 * and its name marks it as UTC.
 */
using System;
using System.Collections.Generic;
using DalvoZo.Core.ApiClient.Dtos.Common;

namespace DalvoZo.Core.ApiClient.Dtos.Product
{
    public sealed record AddToCartModelDto : ModelDto
    {
        public int ProductId { get; set; }
        public int EnteredQuantity { get; set; }
        public List<SelectListItemDto> AllowedQuantities { get; set; }
        public bool DisableBuyButton { get; set; }
        public bool DisableWishlistButton { get; set; }
        public bool AvailableForPreOrder { get; set; }
        public DateTime? PreOrderAvailabilityStartDateTimeUtc { get; set; }
    }
}
