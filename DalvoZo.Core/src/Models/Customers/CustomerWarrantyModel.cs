/*
 * One warranty tied to an order line. It holds the order and item ids, series and number, period,
 * product details, creation dates, review summary and default picture.
 */
using DalvoZo.Core.Models.Media;
using DalvoZo.Core.Models.Products;
using System;

namespace DalvoZo.Core.Models.Customers;

public sealed class CustomerWarrantyModel : BaseModelWithId
{
    public int OrderId { get; set; }
    public int OrderItemId { get; set; }
    public int ProductId { get; set; }
    public string Series { get; set; }
    public string Number { get; set; }
    /// <summary>
    /// Period is a bare integer, and this class does not fix its unit.
    /// </summary>
    public int Period { get; set; }
    public string ProductSku { get; set; }
    public string ProductName { get; set; }
    public string ProductSeName { get; set; }
    public string ProductManufacturer { get; set; }
    /// <summary>
    /// CreatedOn is the warranty's own date and is kept separately from OrderCreatedOn, the order's
    /// date.
    /// </summary>
    public DateTime CreatedOn { get; set; }
    public string OrderCustomNumber { get; set; }
    public DateTime OrderCreatedOn { get; set; }
    public ProductReviewOverviewModel ReviewOverviewModel { get; set; }
    public PictureModel DefaultPictureModel { get; set; }
}
