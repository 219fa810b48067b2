/*
 * One pickup point whose Id is a string rather than an int, declared here because the record
 * derives from ModelDto. Its fee comes both as text and as a decimal.
 */
namespace DalvoZo.Core.ApiClient.Dtos.Checkout
{
    public sealed record PickupPointDto : ModelDto
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public string ProviderSystemName { get; set; }
        public string PickupFee { get; set; }
        public decimal PickupFeeValue { get; set; }
        public bool IsSelected { get; set; }
    }
}
