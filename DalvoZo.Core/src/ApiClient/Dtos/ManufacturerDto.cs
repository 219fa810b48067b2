/*
 * Response wrapper around a single ManufacturerModelDto.
 */
using DalvoZo.Core.ApiClient.Dtos.Categories;

namespace DalvoZo.Core.ApiClient.Dtos
{
    public sealed record ManufacturerDto : BaseDto
    {
        public ManufacturerModelDto ManufacturerModel { get; set; }
    }
}
