/*
 * Subscribes or unsubscribes an email address through a single GET endpoint, choosing the
 * direction with a subscribe query flag of "true" or "false". Both methods read the server's reply
 * as a plain string. Both report any exception as ApiDefaults.ClientExceptionStatusCode with a
 * null message instead of throwing.
 */
using DalvoZo.Core.ApiClient.Services.Account;
using RestSharp;
using System.Collections.Generic;
using System.Net;
using System.Threading.Tasks;

namespace DalvoZo.Core.ApiClient.Services.Newsletter
{
    /// <inheritdoc />
    public sealed class NewsletterApiService : BaseApiService, INewsletterApiService
    {
        /// <summary>
        /// Default constructor
        /// </summary>
        /// <param name="accountApiService">Account API Service</param>
        public NewsletterApiService(IAccountApiService accountApiService) : base(accountApiService)
        {
        }

        /// <inheritdoc />
        public async Task<(HttpStatusCode code, string response)> SubscribeToNewsletterAsync(string email)
        {
            try
            {
                (HttpStatusCode httpStatus, string message) = await RequestAsync<string>(
                    endpoint: ApiDefaults.SubscribeNewsletterEndpoint,
                    method: Method.Get,
                    queryParameters: new List<QueryParameter>()
                    {
                        new QueryParameter(name: "email", value: email, encode: true),
                        new QueryParameter(name: "subscribe", value: "true", encode: true)
                    });

                return (httpStatus, message);
            }
            catch
            {
                return (ApiDefaults.ClientExceptionStatusCode, null);
            }
        }

        /// <inheritdoc />
        public async Task<(HttpStatusCode code, string response)> UnsubscribeFromNewsletterAsync(string email)
        {
            // Uses the same endpoint and parameter names as subscribing and differs only in
            // subscribe=false. A change to the endpoint or to the email parameter name must be
            // made in both methods to keep them in step.
            try
            {
                (HttpStatusCode httpStatus, string message) = await RequestAsync<string>(
                    endpoint: ApiDefaults.SubscribeNewsletterEndpoint,
                    method: Method.Get,
                    queryParameters: new List<QueryParameter>()
                    {
                        new QueryParameter(name: "email", value: email, encode: true),
                        new QueryParameter(name: "subscribe", value: "false", encode: true)
                    });

                return (httpStatus, message);
            }
            catch
            {
                return (ApiDefaults.ClientExceptionStatusCode, null);
            }
        }
    }
}
