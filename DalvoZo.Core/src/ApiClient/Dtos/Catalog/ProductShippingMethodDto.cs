namespace DalvoZo.Core.ApiClient.Dtos.Catalog
{
    public sealed record ProductShippingMethodDto : EntityModelDto
    {
        public string ShippingMethodSystemName { get; set; }

        public string PictureUrl { get; set; }

        public string DisplayName { get; set; }

        /// <summary>
        /// Decimal keeps the cost exact in base ten, so amounts like 0.10 are not rounded as with
        /// double.
        /// </summary>
        public decimal ShippingCost { get; set; }

        public bool ShowOnProductPage { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this shipping method is a pickup point
        /// </summary>
        public bool IsPickupPoint { get; set; }
    }
}
