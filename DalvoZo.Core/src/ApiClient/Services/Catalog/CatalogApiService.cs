/*
 * Calls the shop's catalog endpoints for categories, manufacturers, search autocomplete, product
 * search and filtered product listings. Each method builds its URL from an ApiDefaults template or
 * from query parameters, sends it through the inherited RequestAsync, and returns the HTTP status
 * code with the deserialized DTO. Any exception raised while building or sending a request is
 * swallowed and turned into ApiDefaults.ClientExceptionStatusCode with a null payload, so callers
 * check the code instead of catching. The class has no fields, so its methods share no state and
 * can be called in any order.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Threading.Tasks;
using DalvoZo.Core.ApiClient.Dtos;
using DalvoZo.Core.ApiClient.Dtos.Categories;
using DalvoZo.Core.ApiClient.Dtos.Catalog;
using DalvoZo.Core.ApiClient.Dtos.SevenSpikes;
using DalvoZo.Core.ApiClient.Services.Account;
using DalvoZo.Core.Models.SevenSpikes;
using RestSharp;

namespace DalvoZo.Core.ApiClient.Services.Catalog
{
    public sealed class CatalogApiService : BaseApiService, ICatalogApiService
    {
        /// <summary>
        /// The constructor only forwards the account service to BaseApiService; everything else
        /// comes from the base class.
        /// </summary>
        public CatalogApiService(IAccountApiService accountApiService)
            : base(accountApiService)
        {
        }

        /// <summary>
        /// The category id and the image size both go into the endpoint path through string.Format,
        /// and the command DTO is posted as the request body; an imageSize of 0 is sent as it is.
        /// </summary>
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
                // Whatever failed, the returned code is the client-side value from ApiDefaults,
                // not a server response, and the payload is null.
                return (ApiDefaults.ClientExceptionStatusCode, null);
            }
        }

        public async Task<(HttpStatusCode code, IList<CategoryDto> response)> GetAllCategoriesAsync(int categoryImageSize, bool includeSubcategories = false)
        {
            try
            {
                // Both values go as query strings, and bool.ToString() yields "True" or "False",
                // so includeSubcategories=false is sent as "False" and an image size of 120 as
                // "120".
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
                // The endpoint is called with POST, so an empty object is sent as the body, and
                // the reply is read as the wrapping ManufacturerDto.
                var (statusCode, model) = await RequestAsync<ManufacturerDto>(
                    string.Format(ApiDefaults.GetManufactuerEndpoint, id), 
                    Method.Post, 
                    new object());
                // If model is null, the null-conditional returns a null manufacturer alongside the
                // server's status code instead of throwing.
                return (statusCode, model?.ManufacturerModel);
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
                // Here the image size is part of the path, not a query parameter.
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
                // A null term is sent as an empty string, so the parameter is always present; for
                // example, term null and imageSize 0 give term="" and imageSize="0".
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

        /// <summary>
        /// Builds the filtered-products body itself. The category and manufacturer ids fill both
        /// the plain fields and the Search fields, and each filter in filterGroup is mapped by
        /// App.Mapper into its 7Spikes DTO. A null filterGroup hands null to every mapping through
        /// the null-conditional, so no NullReferenceException is raised here, and a mapping error
        /// falls into the catch below.
        /// </summary>
        public async Task<(HttpStatusCode code, CatalogProductsModelDto response)> GetProductsByFiltersAsync(CatalogProductsCommandDto command,
            int imageSize, int categoryId, int manufacturerId, FilterGroupModel filterGroup)
        {
            try
            {
                // The same filtered-products request that the filters page sends, with the page
                // and sort order of the listing.
                var (statusCode, result) = await RequestAsync<CatalogProductsModelDto>(string.Format(ApiDefaults.GetFilteredProductsEndpoint, imageSize),
                    Method.Post,
                    new FilteredProductsModelDto
                    {
                        CategoryId = categoryId,
                        ManufacturerId = manufacturerId,
                        SearchCategoryId = categoryId,
                        SearchManufacturerId = manufacturerId,
                        Orderby = command.OrderBy,
                        Pagesize = command.PageSize,
                        PageNumber = command.PageNumber,
                        QueryString = string.Empty,
                        PriceRangeFilterModel7Spikes = App.Mapper.Map<PriceRangeFilterModel7SpikesDto>(filterGroup?.PriceRangeFilter),
                        AttributeFiltersModel7Spikes = App.Mapper.Map<AttributeFilterModel7SpikesDto>(filterGroup?.AttributeFilter),
                        InStockFilterModel = App.Mapper.Map<InStockFilterModel7SpikesDto>(filterGroup?.InStockFilter),
                        ManufacturerFiltersModel7Spikes = App.Mapper.Map<ManufacturerFilterModel7SpikesDto>(filterGroup?.ManufacturerFilter),
                        OnSaleFilterModel = App.Mapper.Map<OnSaleFilterModel7SpikesDto>(filterGroup?.OnSaleFilter),
                        SpecificationFiltersModel7Spikes = App.Mapper.Map<SpecificationFilterModel7SpikesDto>(filterGroup?.SpecificationFilter),
                        VendorFiltersModel7Spikes = App.Mapper.Map<VendorFilterModel7SpikesDto>(filterGroup?.VendorFilter)
                    });
                return (statusCode, result);
            }
            catch
            {
                return (ApiDefaults.ClientExceptionStatusCode, null);
            }
        }
    }
}
