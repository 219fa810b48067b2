using System;
using System.Collections.Generic;
using System.Net;
using System.Threading.Tasks;
using DalvoZo.Core.ApiClient.Dtos;
using DalvoZo.Core.ApiClient.Dtos.Categories;
using DalvoZo.Core.ApiClient.Dtos.Catalog;
using DalvoZo.Core.ApiClient.Services.Account;
using RestSharp;

namespace DalvoZo.Core.ApiClient.Services.Catalog
{
    public sealed class CatalogApiService : BaseApiService, ICatalogApiService
    {
        public CatalogApiService(IAccountApiService accountApiService)
            : base(accountApiService)
        {
        }

        public async Task<(HttpStatusCode statusCode, CategoryResponseDto model)> GetCategoryAsync(CatalogProductsCommandDto catalogProductsCommandDto, int categoryId, int imageSize = 0)
        {
            try
            {
                var (statusCode, model) = await RequestAsync<CategoryResponseDto>(
                    string.Format(ApiDefaults.GetCategoryEndpoint, categoryId, imageSize), 
                    Method.Post, 
                    catalogProductsCommandDto);
                return (statusCode, model);
            }
            catch
            {
                return (ApiDefaults.ClientExceptionStatusCode, null);
            }
        }

        public async Task<(HttpStatusCode statusCode, IList<CategoryDto> categories)> GetAllCategoriesAsync(int categoryImageSize, bool includeSubcategories = false)
        {
            try
            {
                var (statusCode, model) = await RequestAsync<IList<CategoryDto>>(ApiDefaults.GetCatalogRootEndpoint,
                    queryParams: new List<QueryParameter>()
                    {
                        new("imageSize", categoryImageSize.ToString()),
                        new("includeSubcategories", includeSubcategories.ToString())
                    });
                return (statusCode, model);
            }
            catch
            {
                return (ApiDefaults.ClientExceptionStatusCode, null);
            }
        }

        public async Task<(HttpStatusCode statusCode, ManufacturerModelDto model)> GetManufacturerAsync(
            int id)
        {
            try
            {
                var (statusCode, model) = await RequestAsync<ManufacturerDto>(
                    string.Format(ApiDefaults.GetManufactuerEndpoint, id), 
                    Method.Post, 
                    new object());
                return (statusCode, model.ManufacturerModel);
            }
            catch
            {
                return (ApiDefaults.ClientExceptionStatusCode, null);
            }
        }
        
        public async Task<(HttpStatusCode statusCode, List<ManufacturerModelDto> manufacturers)> GetManufacturersAsync(int imageSize = 0)
        {
            try
            {
                var (statusCode, manufacturers) = await RequestAsync<List<ManufacturerModelDto>>(string.Format(ApiDefaults.GetAllManufacturersEndpoint, imageSize));
                
                return (statusCode, manufacturers);
            }
            catch
            {
                return (ApiDefaults.ClientExceptionStatusCode, null);
            }
        }

        public async Task<(HttpStatusCode statusCode, List<AutocompleteItemModelDto> result)> GetSearchAutocompleteSuggestionsAsync(string term, int imageSize = 0)
        {
            try
            {
                var (statusCode, result) = await RequestAsync<List<AutocompleteItemModelDto>>(ApiDefaults.SearchTermAutoCompleteEndpoint, 
                    queryParams: new List<QueryParameter>()
                    {
                        new("term", term ?? ""),
                        new("imageSize", imageSize.ToString())
                    });
                return (statusCode, result);
            }
            catch
            {
                return (ApiDefaults.ClientExceptionStatusCode, null);
            }
        }

        public async Task<(HttpStatusCode statusCode, CatalogProductsModelDto result)> SearchProductsAsync(SearchRequest request)
        {
            try
            {
                var (statusCode, result) = await RequestAsync<CatalogProductsModelDto>(ApiDefaults.SearchProductsEndpoint, 
                    Method.Post,
                    request);
                return (statusCode, result);
            }
            catch
            {
                return (ApiDefaults.ClientExceptionStatusCode, null);
            }
        }
    }
}
