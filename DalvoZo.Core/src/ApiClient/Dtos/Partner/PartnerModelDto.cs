/*
 * A partner's id, name, SeName and picture, the same shape as the manufacturer and vendor models.
 */
using DalvoZo.Core.ApiClient.Dtos.Product;

namespace DalvoZo.Core.ApiClient.Dtos.Partner
{
    public sealed record PartnerModelDto : EntityModelDto
    {
        public string Name { get; set; }
        public string SeName { get; set; }
        public PictureModelDto PictureModel { get; set; }
    }
}
