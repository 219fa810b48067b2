/*
 * Fetches settings from endpoints that are called as administrator requests. Each method sends a
 * request, returns it at once when the status is OK, and otherwise forces a new administrator
 * token through the account service and sends the same request a second time. The second result is
 * returned whatever its status, so there is at most one retry. Any exception becomes
 * ApiDefaults.ClientExceptionStatusCode with a null model.
 */
using System.Collections.Generic;
using System.Net;
using System.Threading.Tasks;
using DalvoZo.Core.ApiClient.Dtos.Settings;
using DalvoZo.Core.ApiClient.Services.Account;
using DalvoZo.Core.Domain;
using RestSharp;
using RestSharp.Authenticators;

namespace DalvoZo.Core.ApiClient.Services.Settings
{
    public sealed class SettingsApiService : BaseApiService, ISettingsApiService
    {
        #region Fields

        /// <summary>
        /// Kept so the retry paths can force a fresh administrator token. The base class is also
        /// given this same instance.
        /// </summary>
        private readonly IAccountApiService accountApiService;

        #endregion

        #region Ctor

        public SettingsApiService(IAccountApiService accountApiService) : base(accountApiService)
        {
            this.accountApiService = accountApiService;
        }

        #endregion

        #region Methods

        public async Task<(HttpStatusCode, IDictionary<string, string>)> GetSettingsAsync(IList<string> settingsNames)
        {
            try
            {
                // The list of setting names is sent as the POST body, and the result is a
                // name-to-value dictionary.
                var response = await RequestAsync<IDictionary<string, string>>(ApiDefaults.GetSettingsEndpoint, Method.Post, settingsNames, null, null, null,
                    true);

                var result = response;
                (HttpStatusCode status, IDictionary<string, string> keyValuePairs) = response;

                if (status == HttpStatusCode.OK)
                {
                    return result;
                }


                // Any status other than OK triggers the refresh, not only authorization failures.
                // For example, a 500 still causes one token refresh and one retry.
                await accountApiService.GetAdministratorTokenAsync(true);

                response = await RequestAsync<IDictionary<string, string>>(ApiDefaults.GetSettingsEndpoint, Method.Post, settingsNames, null, null, null,
                    true);

                // The retry's tuple is returned as is, so a second failure reaches the caller with
                // its own status.
                result = (status, keyValuePairs) = response;
                return result;
            }
            catch
            {
                return (ApiDefaults.ClientExceptionStatusCode, null);
            }
        }

        public async Task<(HttpStatusCode, BackendSettingsModelDto)> GetUpdateSettingsAsync(Store store)
        {
            try
            {
                // The Store value is sent as its underlying integer. For example, a member whose
                // value is 2 becomes the query value "2".
                var parameters = new List<QueryParameter>
                {
                    new QueryParameter("store", ((int) store).ToString(), true)
                };

                var response = await RequestAsync<BackendSettingsModelDto>(ApiDefaults.GetUpdateSettingsEndpoint, Method.Post, queryParameters: parameters, isAdministratorRequest: true);

                var result = response;
                (HttpStatusCode status, BackendSettingsModelDto resultSettingsModel) = response;

                if (status == HttpStatusCode.OK)
                {
                    return result;
                }


                await accountApiService.GetAdministratorTokenAsync(true);

                // The retry reuses the same parameter list and endpoint, so only the token differs
                // between the two attempts.
                response = await RequestAsync<BackendSettingsModelDto>(ApiDefaults.GetUpdateSettingsEndpoint, Method.Post, queryParameters: parameters, isAdministratorRequest: true);

                result = (status, resultSettingsModel) = response;
                return result;
            }
            catch
            {
                return (ApiDefaults.ClientExceptionStatusCode, null);
            }
        }

        #endregion
    }
}
