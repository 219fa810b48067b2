/*
 * Fetches the categories for a given image size, with subcategories only when asked.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

namespace DalvoZo.Core.Services.Categories
{
    public interface ICategoryService
    {
        Task<IList<Models.Categories.CategoryModel>> GetCategoriesAsync(int categoryImageSize, bool includeSubcategories = false);
    }
}
