/*
 * Fetches stories and their display frequency from the API through the inherited request helpers.
 * Each method returns the status code with its result and maps any exception to
 * ApiDefaults.ClientExceptionStatusCode.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Net;
using System.Threading.Tasks;
using DalvoZo.Core.ApiClient.Dtos.Stories;
using DalvoZo.Core.ApiClient.Services.Account;
using RestSharp;

namespace DalvoZo.Core.ApiClient.Services.Stories
{
    public sealed class StoriesApiService : BaseApiService, IStoriesApiService
    {
        public StoriesApiService(IAccountApiService accountApiService) : base(accountApiService)
        {
        }

        public async Task<(HttpStatusCode, StoriesModelDto)> GetAllStoriesAsync(
            double aspectRatio)
        {
            try
            {
                // The aspect ratio is formatted with the invariant culture, so 0.5625 is sent as
                // "0.5625" even on devices whose culture uses a decimal comma.
                var (statusCode, storiesModelDto) = await RequestAsync<StoriesModelDto>(
                    ApiDefaults.GetStoriesEndpoint,
                    Method.Get,
                    queryParameters: new List<QueryParameter>
                    {
                        new("aspectRatioValue", aspectRatio.ToString(CultureInfo.InvariantCulture))
                    });

                return (statusCode, storiesModelDto);
            }
            catch
            {
                return (ApiDefaults.ClientExceptionStatusCode, default);
            }
        }

        public async Task<(HttpStatusCode, double)>
            GetStoriesDisplayFrequencyAsync()
        {
            try
            {
                var response =
                    await RequestWithFullResponseAsync(ApiDefaults.GetStoriesDisplayFrequencyEndpoint, Method.Get);

                // The raw response body is parsed as an invariant-culture number: "2.5" yields
                // 2.5, while "-3", "abc" or missing content fail the check.
                var isParsedSuccessfully = double.TryParse(response.Content, NumberStyles.Float,
                                               CultureInfo.InvariantCulture, out var applicationDisplayFrequency) &&
                                           applicationDisplayFrequency >= 0;

                // A value of -1 marks an unusable frequency, but the real status code is still
                // returned, so a 200 can arrive paired with -1.
                return (response.StatusCode, isParsedSuccessfully ? applicationDisplayFrequency : -1);
            }
            catch
            {
                return (ApiDefaults.ClientExceptionStatusCode, -1);
            }
        }
    }
}
