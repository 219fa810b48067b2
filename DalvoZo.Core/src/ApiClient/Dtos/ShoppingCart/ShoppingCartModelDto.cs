/*
 * The shopping cart: its items, checkout attributes, discount box state, and cart-level warnings
 * apart from each item's own.
 */
using System.Collections.Generic;

namespace DalvoZo.Core.ApiClient.Dtos.ShoppingCart
{
    public sealed record ShoppingCartModelDto : ModelDto
    {
        public List<ShoppingCartItemModelDto> Items { get; set; }
        public List<CheckoutAttributeModelDto> CheckoutAttributes { get; set; }
        public DiscountBoxModelDto DiscountBox { get; set; }
        public List<string> Warnings { get; set; }
    }
}
