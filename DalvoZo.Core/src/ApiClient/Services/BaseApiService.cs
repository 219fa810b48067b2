/*
 * Sends REST calls for derived API services through one RestSharp client and, beside returning the
 * result, swaps the app's main page when the server reports the store closed, a 5xx error or no
 * status at all. RequestAsync deserializes the body into T, while RequestWithFullResponseAsync
 * hands back the raw response. Both build their request through CreateRequestAsync, which picks
 * the base URL, adds headers, query parameters and body, and applies a bearer token obtained from
 * the account service. Page swaps are queued onto the UI thread, so a call usually returns before
 * the new page is shown.
 */
namespace DalvoZo.Core.ApiClient.Services
{
    using DalvoZo.Core.ApiClient.Services.Account;
    using DalvoZo.Core.ApiClient.Utilities;
    using DalvoZo.Core.ViewModels.Common;
    using DalvoZo.Core.Views;
    using DalvoZo.Core.Views.Common;
    using RestSharp;
    using RestSharp.Authenticators;
    using RestSharp.Serializers.Json;
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using System.Net;
    using System.Text.Json;
    using System.Text.Json.Serialization;
    using System.Threading.Tasks;
    using Xamarin.Forms;

    public abstract class BaseApiService
    {
        /// <summary>
        /// Supplies the customer and administrator tokens that CreateRequestAsync attaches.
        /// </summary>
        private readonly IAccountApiService accountApiService;

        protected BaseApiService(IAccountApiService accountApiService)
        {
            this.accountApiService = accountApiService;
            // Redirects are not followed, so a 3xx comes back as the status itself; MaxTimeout is
            // in milliseconds, so 60000 allows each request one minute.
            this.RestClient = new RestClient(new RestClientOptions { FollowRedirects = false, MaxTimeout = 60000 });
            // The static serializer is reassigned by every service constructed, so it holds the
            // one built last; enums travel as strings, names pass through the snake-case policy,
            // and trailing commas are accepted when reading.
            SystemTextJsonSerializer = new SystemTextJsonSerializer(new JsonSerializerOptions
            {
                Converters = { new JsonStringEnumConverter() },
                PropertyNamingPolicy = CustomJsonNamingPolicy.SnakeCase,
                AllowTrailingCommas = true
            });
            // The lambda reads the static property when it is invoked, not when it is registered
            // here.
            this.RestClient.UseSerializer(() => SystemTextJsonSerializer);
        }

        private RestClient RestClient { get; }

        public static SystemTextJsonSerializer SystemTextJsonSerializer { get; private set; }

        protected async Task<(HttpStatusCode HttpStatusCode, T Result)> RequestAsync<T>(string endpoint, Method method, object body = null,
            IEnumerable<QueryParameter> queryParameters = null, IEnumerable<HeaderParameter> headers = null, string authenticationToken = null, bool isAdministratorRequest = false, string customBaseUrl = null)
            where T : class
        {
            // Empty lists stand in for missing ones so CreateRequestAsync can add parameters
            // without null checks.
            if (queryParameters == null)
            {
                queryParameters = new List<QueryParameter>();
            }

            if (headers == null)
            {
                headers = new List<HeaderParameter>();
            }

            var request = await this.CreateRequestAsync(endpoint, method, body, queryParameters, headers, authenticationToken, isAdministratorRequest, customBaseUrl);

            var response = await this.RestClient.ExecuteAsync<T>(request);

            if (response.StatusCode == ApiDefaults.StoreClosedStatusCode)
            {
                var currentPage = Application.Current.MainPage;
                // When one of these pages is already shown, the method returns without navigating,
                // so repeated store-closed replies leave that page in place.
                if (currentPage is BlackFridayCountdownPage || currentPage is ServerMaintenancePage)
                {
                    return (response.StatusCode, response.IsSuccessful ? response.Data : null);
                }
                else
                {
                    // Header names match case-insensitively; a missing header gives null, which
                    // Convert.ToBoolean turns into false, so the maintenance page is chosen.
                    var isBlackFriday = Convert.ToBoolean(response.Headers?.FirstOrDefault(header => string.Compare(header.Name, ApiDefaults.IsBlackFridayHeaderName, StringComparison.InvariantCultureIgnoreCase) == 0)?.Value);
                    if (isBlackFriday)
                    {
                        // Server time is parsed with the invariant culture and shifted to local
                        // time, while the expiry date is kept as parsed; a missing header yields
                        // DateTime.MinValue.
                        var serverTime = Convert.ToDateTime(response.Headers?.FirstOrDefault(header => string.Compare(header.Name, ApiDefaults.ServerTimeHeaderName, StringComparison.InvariantCultureIgnoreCase) == 0)?.Value,
                            CultureInfo.InvariantCulture).ToLocalTime();
                        var blackFridayCounterExpireDate = Convert.ToDateTime(response.Headers?.FirstOrDefault(header => string.Compare(header.Name, ApiDefaults.BlackFridayCounterExpireDateHeaderName, StringComparison.InvariantCultureIgnoreCase) == 0)?.Value,
                            CultureInfo.InvariantCulture);
                        // Navigation is only queued on the UI thread; execution goes straight on
                        // to the final return.
                        Device.BeginInvokeOnMainThread(() => Application.Current.MainPage = new BlackFridayCountdownPage(serverTime, blackFridayCounterExpireDate));
                    }
                    else
                    {
                        Device.BeginInvokeOnMainThread(() => Application.Current.MainPage = new ServerMaintenancePage());
                    }
                }
            }
            else if (response.StatusCode >= (HttpStatusCode)500 && response.StatusCode <= (HttpStatusCode)599)
            {
                if (Application.Current.MainPage is ServerErrorPage)
                {
                    return (response.StatusCode, response.IsSuccessful ? response.Data : null);
                }
                else
                {
                    Device.BeginInvokeOnMainThread(() => Application.Current.MainPage = new ServerErrorPage());
                }
            }
            else if (response.StatusCode == (HttpStatusCode)0)
            {
                var currentPage = Application.Current.MainPage;

                // Inside the container page the offline page is pushed onto its navigation stack,
                // and that push is awaited; if App.IsInternetErrorPageDisplayed is already set, it
                // replaces the main page instead.
                if (currentPage is MainPagesContainerPage)
                {
                    if (App.IsInternetErrorPageDisplayed == false)
                        await MainPagesContainerPage.PushAsync(new NoInternetConnectionPage(), animated: true);
                    else
                        Device.BeginInvokeOnMainThread(() => Application.Current.MainPage = new NoInternetConnectionPage());
                }
                else if (currentPage is NoInternetConnectionPage)
                {
                    return (response.StatusCode, response.IsSuccessful ? response.Data : null);
                }
                else
                {
                    Device.BeginInvokeOnMainThread(() => Application.Current.MainPage = new NoInternetConnectionPage());
                }
            }

            // Data is returned only for a successful response; otherwise the status comes with a
            // null result, so callers must check both.
            return (response.StatusCode, response.IsSuccessful ? response.Data : null);
        }

        /// <summary>
        /// Applies the same status-driven navigation as RequestAsync but returns the whole response
        /// undeserialized, with no administrator or custom base URL option.
        /// </summary>
        protected async Task<RestResponse> RequestWithFullResponseAsync(string endpoint, Method method, object body = null,
            IEnumerable<QueryParameter> queryParameters = null, IEnumerable<HeaderParameter> headers = null, string authenticationToken = null)
        {
            if (queryParameters == null)
            {
                queryParameters = new List<QueryParameter>();
            }

            if (headers == null)
            {
                headers = new List<HeaderParameter>();
            }

            var request = await this.CreateRequestAsync(endpoint, method, body, queryParameters, headers, authenticationToken);
            var response = await this.RestClient.ExecuteAsync(request);

            if (response.StatusCode == ApiDefaults.StoreClosedStatusCode)
            {
                var currentPage = Application.Current.MainPage;
                if (currentPage is BlackFridayCountdownPage || currentPage is ServerMaintenancePage)
                {
                    return response;
                }
                else
                {
                    var isBlackFriday = Convert.ToBoolean(response.Headers?.FirstOrDefault(header => string.Compare(header.Name, ApiDefaults.IsBlackFridayHeaderName, StringComparison.InvariantCultureIgnoreCase) == 0)?.Value);
                    if (isBlackFriday)
                    {
                        var serverTime = Convert.ToDateTime(response.Headers?.FirstOrDefault(header => string.Compare(header.Name, ApiDefaults.ServerTimeHeaderName, StringComparison.InvariantCultureIgnoreCase) == 0)?.Value,
                            CultureInfo.InvariantCulture).ToLocalTime();
                        var blackFridayCounterExpireDate = Convert.ToDateTime(response.Headers?.FirstOrDefault(header => string.Compare(header.Name, ApiDefaults.BlackFridayCounterExpireDateHeaderName, StringComparison.InvariantCultureIgnoreCase) == 0)?.Value,
                            CultureInfo.InvariantCulture);
                        Device.BeginInvokeOnMainThread(() => Application.Current.MainPage = new BlackFridayCountdownPage(serverTime, blackFridayCounterExpireDate));
                    }
                    else
                    {
                        Device.BeginInvokeOnMainThread(() => Application.Current.MainPage = new ServerMaintenancePage());
                    }
                }
            }
            else if (response.StatusCode >= (HttpStatusCode)500 && response.StatusCode <= (HttpStatusCode)599)
            {
                if (Application.Current.MainPage is ServerErrorPage)
                {
                    return response;
                }
                else
                {
                    Device.BeginInvokeOnMainThread(() => Application.Current.MainPage = new ServerErrorPage());
                }
            }
            else if (response.StatusCode == (HttpStatusCode)0)
            {
                var currentPage = Application.Current.MainPage;

                if (currentPage is MainPagesContainerPage)
                {
                    if (App.IsInternetErrorPageDisplayed == false)
                        await MainPagesContainerPage.PushAsync(new NoInternetConnectionPage(), animated: true);
                    else
                        Device.BeginInvokeOnMainThread(() => Application.Current.MainPage = new NoInternetConnectionPage());
                }
                else if (currentPage is NoInternetConnectionPage)
                {
                    return response;
                }
                else
                {
                    Device.BeginInvokeOnMainThread(() => Application.Current.MainPage = new NoInternetConnectionPage());
                }
            }

            return response;
        }

        /// <summary>
        /// With isAdministratorRequest the administrator token is used; otherwise an empty
        /// authenticationToken sends no token, null or whitespace fetches the current customer
        /// token, and any other value is sent as given.
        /// </summary>
        private async Task<RestRequest> CreateRequestAsync(string endpoint, Method method, object body, IEnumerable<QueryParameter> queryParameters, IEnumerable<HeaderParameter> headers,
            string authenticationToken, bool isAdministratorRequest = false, string customBaseUrl = null)
        {
            JwtAuthenticator authenticator = null;
            if (!isAdministratorRequest)
            {
                if (authenticationToken != string.Empty)
                {
                    // A failure while obtaining or wrapping the customer token is swallowed, so
                    // the request goes out without authentication.
                    try
                    {
                        authenticator = new JwtAuthenticator(string.IsNullOrWhiteSpace(authenticationToken) ? await this.accountApiService.GetCurrentCustomerTokenAsync() : authenticationToken);
                    }
                    catch
                    {
                        // ignored
                    }
                }
            }
            else
            {
                // Unlike the customer path, a failure fetching the administrator token is not
                // caught and reaches the caller.
                authenticator = new JwtAuthenticator(await this.accountApiService.GetAdministratorTokenAsync(false));
            }

            // The endpoint is resolved against the base under relative-URI rules: a base without a
            // trailing slash loses its last path segment, and an endpoint starting with a slash
            // replaces the whole path. Headers are added before query parameters.
            var request = new RestRequest(new Uri(new Uri(!string.IsNullOrWhiteSpace(customBaseUrl) ? customBaseUrl : ApiDefaults.BaseApiUrl), endpoint), method)
            .AddOrUpdateParameters(headers)
            .AddOrUpdateParameters(queryParameters);

            if (body != null)
            {
                request.AddBody(body);
            }

            if (authenticator != null)
            {
                // The JWT authenticator writes its bearer Authorization header onto this request
                // before it is returned for execution.
                await authenticator.Authenticate(this.RestClient, request);
            }

            return request;
        }
    }
}
