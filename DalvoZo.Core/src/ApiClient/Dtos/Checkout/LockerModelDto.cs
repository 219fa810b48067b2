/*
 * A locker location with id, name, short address, decimal latitude and longitude, and a Selected
 * flag.
 */
namespace DalvoZo.Core.ApiClient.Dtos.Checkout
{
    public sealed record LockerModelDto : EntityModelDto
    {
        public string Name { get; set; }
        public string ShortAddress { get; set; }
        public decimal Latitude { get; set; }
        public decimal Longitude { get; set; }
        public bool Selected { get; set; }
    }
}
