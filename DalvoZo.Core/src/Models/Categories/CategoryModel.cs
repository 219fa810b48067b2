/*
 * Represents a category tree node whose Subcategories holds child CategoryModel nodes, so nesting
 * can go any depth and the list is null until assigned.
 */
using System.Collections.Generic;

namespace DalvoZo.Core.Models.Categories;

public sealed class CategoryModel : BaseModelWithId
{
    public string Name { get; set; }
    public string ImageUrl { get; set; }
    public bool ShowOnHomePage { get; set; }
    public IList<CategoryModel> Subcategories { get; set; }
}
