namespace DalvoZo.Core.Services.Products
{
    /// <summary>
    /// A shipping method as the product page lists it (GetProductShippingMethodsAsync, cost rounded).
    /// </summary>
    public sealed class ProductShippingMethod
    {
        public int Id { get; set; }
        public string DisplayName { get; set; }
        public string PictureUrl { get; set; }
        public decimal ShippingCost { get; set; }
        public string ShippingMethodSystemName { get; set; }
        public bool ShowOnProductPage { get; set; }
    }
}
