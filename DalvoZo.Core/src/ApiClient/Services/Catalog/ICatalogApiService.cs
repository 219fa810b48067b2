/*
 * Declares catalog reads: categories, manufacturers, search autocomplete, product search and
 * filtered product listings, each returning the HTTP status with a typed body. Most calls take an
 * image size that defaults to 0 when omitted.
 */
using DalvoZo.Core.ApiClient.Dtos.Categories;
using DalvoZo.Core.ApiClient.Dtos.Catalog;
using DalvoZo.Core.Models.SevenSpikes;
using System.Collections.Generic;
using System.Net;
using System.Threading.Tasks;

namespace DalvoZo.Core.ApiClient.Services.Catalog
{
    public interface ICatalogApiService
    {
        Task<(HttpStatusCode code, CategoryResponseDto response)> GetCategoryAsync(CatalogProductsCommandDto command,
            int categoryId, int imageSize = 0);

        Task<(HttpStatusCode code, IList<CategoryDto> response)> GetAllCategoriesAsync(int categoryImageSize,
            bool includeSubcategories = false);

        Task<(HttpStatusCode code, ManufacturerModelDto response)> GetManufacturerAsync(int id);

        Task<(HttpStatusCode code, List<ManufacturerModelDto> response)> GetManufacturersAsync(int imageSize = 0);

        Task<(HttpStatusCode code, List<AutocompleteItemModelDto> response)> GetSearchAutocompleteSuggestionsAsync(
            string term, int imageSize = 0);

        Task<(HttpStatusCode code, CatalogProductsModelDto response)> SearchProductsAsync(SearchRequest request);

        /// <summary>
        /// Unlike the other calls, image size is required here, and both a category id and a
        /// manufacturer id are passed alongside the filter group model from the SevenSpikes models.
        /// </summary>
        Task<(HttpStatusCode code, CatalogProductsModelDto response)> GetProductsByFiltersAsync(CatalogProductsCommandDto command,
            int imageSize, int categoryId, int manufacturerId, FilterGroupModel filterGroup);
    }
}
