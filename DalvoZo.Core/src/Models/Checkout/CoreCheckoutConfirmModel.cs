/*
 * Holds the confirm step's cart items, warnings and totals; only Totals notifies, so replacing it
 * refreshes bound totals while replacing either list does not.
 */
using DalvoZo.Core.Models.ShoppingCart;
using System.Collections.Generic;

namespace DalvoZo.Core.Models.Checkout;

public sealed class CoreCheckoutConfirmModel : SimpleModel
{
    public List<ShoppingCartItemModel> Items { get; set; }
    public List<string> Warnings { get; set; }

    private CoreOrderTotalsModel totals;
    public CoreOrderTotalsModel Totals { get => totals; set { totals = value; OnPropertyChanged(nameof(Totals)); } }
}
