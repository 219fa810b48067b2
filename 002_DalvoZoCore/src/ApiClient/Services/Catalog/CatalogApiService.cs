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

        public async Task<(HttpStatusCode code, CategoryResponseDto response)> GetCategoryAsync(CatalogProductsCommandDto catalogProductsCommandDto, int categoryId, int imageSize = 0)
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

        public async Task<(HttpStatusCode code, IList<CategoryDto> response)> GetAllCategoriesAsync(int categoryImageSize, bool includeSubcategories = false)
        {
            try
            {
                var (statusCode, model) = await RequestAsync<IList<CategoryDto>>(ApiDefaults.GetCatalogRootEndpoint, Method.Get,
                    queryParameters: new List<QueryParameter>()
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

        public async Task<(HttpStatusCode code, ManufacturerModelDto response)> GetManufacturerAsync(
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
        
        public async Task<(HttpStatusCode code, List<ManufacturerModelDto> response)> GetManufacturersAsync(int imageSize = 0)
        {
            try
            {
                var (statusCode, manufacturers) = await RequestAsync<List<ManufacturerModelDto>>(string.Format(ApiDefaults.GetAllManufacturersEndpoint, imageSize), Method.Get);
                
                return (statusCode, manufacturers);
            }
            catch
            {
                return (ApiDefaults.ClientExceptionStatusCode, null);
            }
        }

        public async Task<(HttpStatusCode code, List<AutocompleteItemModelDto> response)> GetSearchAutocompleteSuggestionsAsync(string term, int imageSize = 0)
        {
            try
            {
                var (statusCode, result) = await RequestAsync<List<AutocompleteItemModelDto>>(ApiDefaults.SearchTermAutoCompleteEndpoint, Method.Get, 
                    queryParameters: new List<QueryParameter>()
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

        public async Task<(HttpStatusCode code, CatalogProductsModelDto response)> SearchProductsAsync(SearchRequest request)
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
