/*
 * Summarises one order with its status text, icon and a Xamarin.Forms Color, plus the total held
 * both as a string and as a PriceModel.
 */
using DalvoZo.Core.Models.Products;
using System;
using Xamarin.Forms;

namespace DalvoZo.Core.Models.Orders;

public sealed class OrderModel : BaseModelWithId
{
    public string CustomOrderNumber { get; set; }
    public string OrderStatus { get; set; }
    public string OrderStatusIcon { get; set; }
    public DateTime CreatedOn { get; set; }
    public string OrderTotal { get; set; }
    public PriceModel OrderTotalValue { get; set; }
    public Color OrderStatusColor { get; set; }
}
