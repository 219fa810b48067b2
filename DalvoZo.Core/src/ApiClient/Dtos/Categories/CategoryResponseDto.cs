/*
 * Category response that pairs a CategoryDto with a flat list of SubCategoryModelDto entries.
 */
using System.Collections.Generic;

namespace DalvoZo.Core.ApiClient.Dtos.Categories
{
    public sealed record CategoryResponseDto : BaseDto
    {
        public CategoryDto CategoryModelDto { get; set; }
        public List<SubCategoryModelDto> SubCategories { get; set; }
    }
}
