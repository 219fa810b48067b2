/*
 * Declares newsletter subscribe and unsubscribe calls keyed by an email string, each returning the
 * HTTP status with a string body.
 */
using System.Net;
using System.Threading.Tasks;

namespace DalvoZo.Core.ApiClient.Services.Newsletter
{
    public interface INewsletterApiService
    {
        Task<(HttpStatusCode code, string response)> SubscribeToNewsletterAsync(string email);

        Task<(HttpStatusCode code, string response)> UnsubscribeFromNewsletterAsync(string email);
    }
}
