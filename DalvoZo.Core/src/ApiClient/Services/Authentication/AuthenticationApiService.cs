/*
 * Sends the plain and the external sign-in requests as POSTs through the base class's RequestAsync
 * helper, and returns the HTTP status together with the deserialized AuthenticateResponse.
 */
using DalvoZo.Core.ApiClient.Dtos.Authentication;
using System;
using System.Net;
using System.Threading.Tasks;

namespace DalvoZo.Core.ApiClient.Services.Authentication
{
    public sealed class AuthenticationApiService : BaseApiService, IAuthenticationApiService
    {
        public AuthenticationApiService(Account.IAccountApiService accountApiService) : base(accountApiService)
        {
        }

        public async Task<(HttpStatusCode code, AuthenticateResponse response)> AuthenticateAsync(AuthenticateRequest authenticateRequest)
        {
            // Any exception thrown while the request is built, sent or read is caught here, so
            // callers learn of failure from the returned status code instead of handling
            // exceptions.
            try
            {
                (HttpStatusCode statusCode, AuthenticateResponse authenticateResponse) =
                    await RequestAsync<AuthenticateResponse>(ApiDefaults.AuthenticateEndpoint, RestSharp.Method.Post, authenticateRequest, null, null, string.Empty);

                return (statusCode, authenticateResponse);
            }
            catch (Exception)
            {
                // On a client-side failure the response is null, so callers must check the code
                // before they use it.
                return (ApiDefaults.ClientExceptionStatusCode, null);
            }
        }
        /// <summary>
        /// Follows the same flow as AuthenticateAsync but posts an ExternalAuthenticateRequest to
        /// ApiDefaults.ExternalAuthenticateEndpoint; both sign-in paths yield the same
        /// AuthenticateResponse shape.
        /// </summary>
        public async Task<(HttpStatusCode code, AuthenticateResponse response)> ExternalAuthenticateAsync(ExternalAuthenticateRequest externalAuthenticateRequest)
        {
            try
            {
                (HttpStatusCode statusCode, AuthenticateResponse authenticateResponse) =
                    await RequestAsync<AuthenticateResponse>(ApiDefaults.ExternalAuthenticateEndpoint, RestSharp.Method.Post, externalAuthenticateRequest, null, null, string.Empty);

                return (statusCode, authenticateResponse);
            }
            catch (Exception)
            {
                return (ApiDefaults.ClientExceptionStatusCode, null);
            }
        }
    }
}
