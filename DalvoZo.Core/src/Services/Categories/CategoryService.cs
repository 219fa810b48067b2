/*
 * Fetches the catalog's categories through the catalog API client and maps the returned DTO list
 * to category models with the shared App.Mapper. A non-OK status or a missing list is treated as a
 * failure and raised as a CustomException with the generic message.
 */
using System.Collections.Generic;
using System.Net;
using System.Threading.Tasks;
using DalvoZo.Core.ApiClient.Services.Catalog;
using DalvoZo.Core.Helpers;

namespace DalvoZo.Core.Services.Categories
{
    public sealed class CategoryService : ICategoryService
    {
        private readonly ICatalogApiService catalogApiService;

        public CategoryService(ICatalogApiService catalogApiService)
        {
            this.catalogApiService = catalogApiService;
        }

        public async Task<IList<Models.Categories.CategoryModel>> GetCategoriesAsync(
            int categoryImageSize, bool includeSubcategories = false)
        {
            var (httpStatusCode, categoriesList) =
                await catalogApiService.GetAllCategoriesAsync(categoryImageSize, includeSubcategories);
            // Unauthorized gets no logout here; it throws like any other non-OK status.
            if (httpStatusCode != HttpStatusCode.OK || categoriesList == null)
                throw new CustomException(Defaults.GenericErrorMessage);

            return App.Mapper.Map<IList<Models.Categories.CategoryModel>>(categoriesList) ??
                   new List<Models.Categories.CategoryModel>();
        }
    }
}
