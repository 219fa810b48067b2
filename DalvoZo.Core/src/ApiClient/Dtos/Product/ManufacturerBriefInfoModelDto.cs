/*
 * Short manufacturer reference for product details: id, name, SeName and an IsActive flag.
 */
namespace DalvoZo.Core.ApiClient.Dtos.Product
{
    public sealed record ManufacturerBriefInfoModelDto : EntityModelDto
    {
        public string Name { get; set; }
        public string SeName { get; set; }
        public bool IsActive { get; set; }
    }
}
