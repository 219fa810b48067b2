/*
 * The price block for the product page: old and current prices as text and PriceModel, a customer
 * role label with its color, and a role flag. Only Price notifies bindings when set.
 */
using Xamarin.Forms;

namespace DalvoZo.Core.Models.Products;

public sealed class ProductPriceModel : SimpleModel
{
    public string OldPrice { get; set; }
    public PriceModel OldPriceValue { get; set; }
    public PriceModel PriceValue { get; set; }
    public string CustomerRole { get; set; }
    public Color CustomerRoleColor { get; set; }
    public bool IsConnectRole { get; set; }

    private string price;
    public string Price { get => price; set { price = value; OnPropertyChanged(nameof(Price)); } }
}
