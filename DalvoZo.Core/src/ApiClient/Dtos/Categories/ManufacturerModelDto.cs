/*
 * A manufacturer's id, name, SeName and picture, wrapped by ManufacturerDto in responses.
 */
using DalvoZo.Core.ApiClient.Dtos.Product;

namespace DalvoZo.Core.ApiClient.Dtos.Categories
{
    public sealed record ManufacturerModelDto : EntityModelDto
    {
        public string Name { get; set; }
        public string SeName { get; set; }
        public PictureModelDto PictureModel { get; set; }
    }
}
