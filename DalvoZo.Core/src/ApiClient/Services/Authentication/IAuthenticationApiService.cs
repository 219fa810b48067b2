/*
 * Declares password and external sign-in calls that both return the HTTP status paired with the
 * same AuthenticateResponse shape, so callers branch on the code first.
 */
using DalvoZo.Core.ApiClient.Dtos.Authentication;
using System.Net;
using System.Threading.Tasks;

namespace DalvoZo.Core.ApiClient.Services.Authentication
{
    public interface IAuthenticationApiService
    {
        Task<(HttpStatusCode code, AuthenticateResponse response)> AuthenticateAsync(AuthenticateRequest authenticateRequest);

        Task<(HttpStatusCode code, AuthenticateResponse response)> ExternalAuthenticateAsync(ExternalAuthenticateRequest externalAuthenticateRequest);
    }
}
