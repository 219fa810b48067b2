/*
 * Gift tiers for the cart: the current subtotal, the next threshold with its progress text, the
 * currency symbol, parallel text and decimal threshold lists, and the gifts themselves.
 */
using System.Collections.Generic;

namespace DalvoZo.Core.Models.Gifts;

public sealed class GiftsModel : SimpleModel
{
    public string SubTotal { get; set; }
    public decimal SubTotalValue { get; set; }
    public string NextGiftShoppingCartSubtotal { get; set; }
    /// <summary>
    /// Declared nullable, so a missing next threshold can be told apart from a threshold of zero.
    /// </summary>
    public decimal? NextGiftShoppingCartSubtotalValue { get; set; }
    public string NextGiftShoppingCartSubtotalProgress { get; set; }
    public string CurrencySymbol { get; set; }
    public IList<string> ShoppingCartSubtotals { get; set; }
    public IList<decimal> ShoppingCartSubtotalValues { get; set; }
    public IList<GiftModel> Gifts { get; set; }
}
