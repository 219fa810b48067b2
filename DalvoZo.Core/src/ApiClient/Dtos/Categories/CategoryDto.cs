/*
 * A category with its name, SeName, image, home page flag and product count. SubCategories nests
 * further CategoryDto records, so a whole category tree can arrive as one object.
 */
using System.Collections.Generic;

namespace DalvoZo.Core.ApiClient.Dtos.Categories
{
    public sealed record CategoryDto : EntityModelDto
    {
        public string Name { get; set; }
        public string SeName { get; set; }
        public string ImageUrl { get; set; }
        public bool ShowOnHomePage { get; set; }
        public int NumberOfProducts { get; set; }
        public List<CategoryDto> SubCategories { get; set; }
    }
}
