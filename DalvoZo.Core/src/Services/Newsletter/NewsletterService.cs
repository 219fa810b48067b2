/*
 * Forwards newsletter subscribe and unsubscribe requests for an email address to the newsletter
 * API client and turns failed statuses into CustomExceptions, with no logout on Unauthorized.
 */
using System.Net;
using System.Threading.Tasks;
using DalvoZo.Core.ApiClient.Services.Newsletter;
using DalvoZo.Core.Helpers;

namespace DalvoZo.Core.Services.Newsletter
{
    public sealed class NewsletterService : INewsletterService
    {
        private readonly INewsletterApiService newsletterApiService;

        public NewsletterService(INewsletterApiService newsletterApiService)
        {
            this.newsletterApiService = newsletterApiService;
        }

        public async Task SubscribeToNewsletterAsync(string email)
        {
            var (httpStatusCode, _) = await newsletterApiService.SubscribeToNewsletterAsync(email);
            // BadRequest gets its own message, saying no account is registered with that email; it
            // must be checked before the general non-OK test, or it would get the generic message
            // instead.
            if (httpStatusCode == HttpStatusCode.BadRequest)
            {
                throw new CustomException("Nu există niciun cont înregistrat cu acest e-mail");
            }

            if (httpStatusCode != HttpStatusCode.OK)
                throw new CustomException(Defaults.GenericErrorMessage);
        }

        public async Task UnsubscribeFromNewsletterAsync(string email)
        {
            var (httpStatusCode, _) = await newsletterApiService.UnsubscribeFromNewsletterAsync(email);
            if (httpStatusCode != HttpStatusCode.OK)
                throw new CustomException(Defaults.GenericErrorMessage);
        }
    }
}
