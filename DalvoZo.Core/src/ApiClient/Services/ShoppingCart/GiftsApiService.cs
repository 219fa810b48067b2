/*
 * Calls the gifts endpoints: one fetches the gift list and one posts a gift selection, both
 * through the BaseApiService request helpers. Each returns the HTTP status with a result, and any
 * exception thrown inside is caught and turned into ApiDefaults.ClientExceptionStatusCode with a
 * default result, so callers check the status rather than catch.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Threading.Tasks;
using DalvoZo.Core.ApiClient.Domain.Common;
using DalvoZo.Core.ApiClient.Dtos.Gifts;
using DalvoZo.Core.ApiClient.Services.Account;
using RestSharp;

namespace DalvoZo.Core.ApiClient.Services.ShoppingCart
{
    public sealed class GiftsApiService : BaseApiService, IGiftsApiService
    {
        public GiftsApiService(IAccountApiService accountApiService) : base(accountApiService)
        {
        }

        /// <summary>
        /// imageSize is always sent as a query parameter, so the default 0 goes out as imageSize=0.
        /// </summary>
        public async Task<(HttpStatusCode, GiftsModelDto)> GetGiftsAsync(int imageSize = 0)
        {
            try
            {
                var (statusCode, giftsModelDto) = await RequestAsync<GiftsModelDto>(
                    ApiDefaults.GetGiftsEndpoint,
                    Method.Get,
                    queryParameters: new List<QueryParameter>
                    {
                        new("imageSize", imageSize.ToString())
                    });

                return (statusCode, giftsModelDto);
            }
            catch
            {
                return (ApiDefaults.ClientExceptionStatusCode, default);
            }
        }

        /// <summary>
        /// Returns the whole RestResponse instead of a parsed DTO, with the status copied from it;
        /// any body parsing is left to the caller.
        /// </summary>
        public async Task<(HttpStatusCode, RestResponse)> SelectGiftAsync(int id)
        {
            try
            {
                var response = await RequestWithFullResponseAsync(
                    ApiDefaults.SelectGiftEndpoint,
                    Method.Post,
                    queryParameters: new List<QueryParameter>
                    {
                        new("id", id.ToString())
                    });

                return (response.StatusCode, response);
            }
            catch
            {
                // The response slot is null here, so read the status before touching it.
                return (ApiDefaults.ClientExceptionStatusCode, default);
            }
        }
    }
}
