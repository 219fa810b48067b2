/*
 * Holds a subcategory's id, name and two image urls as plain properties.
 */
namespace DalvoZo.Core.Models.Categories;

public sealed class SubcategorySimpleModel : BaseModelWithId
{
    public string Name { get; set; }
    public string ImageUrl { get; set; }
    public string FullSizeImageUrl { get; set; }
}
