/*
 * Reads and deletes the customer's saved payment cards through the customer API client. On
 * Unauthorized both methods log out and then still throw a CustomException saying the sign-in
 * token has expired. Any other non-OK status throws the generic message.
 */
using System.Collections.Generic;
using System.Net;
using System.Threading.Tasks;
using AutoMapper;
using DalvoZo.Core.ApiClient.Services.Customer;
using DalvoZo.Core.Helpers;
using DalvoZo.Core.Services.Account;

namespace DalvoZo.Core.Services.Payment
{
    public sealed class PaymentService : IPaymentService
    {
        private readonly IAccountService accountService;
        private readonly ICustomerApiService customerApiService;

        public PaymentService(IAccountService accountService, ICustomerApiService customerApiService)
        {
            this.accountService = accountService;
            this.customerApiService = customerApiService;
        }

        public async Task<IList<Models.Customers.CardModel>> GetCustomerCardsAsync()
        {
            var (httpStatusCode, cardsModelDto) = await customerApiService.GetCustomerCardsAsync();
            if (httpStatusCode == HttpStatusCode.Unauthorized)
            {
                await accountService.LogoutAsync();
                // Logout is awaited before the throw, so it has finished by the time the caller
                // catches the exception.
                throw new CustomException("Token-ul de autentificare a expirat");
            }

            // Only the status is checked here; on OK the DTO is mapped to a CardsModel, and its
            // Cards list, not the wrapper, is returned.
            return httpStatusCode != HttpStatusCode.OK
                ? throw new CustomException(Defaults.GenericErrorMessage)
                : App.Mapper.Map<Models.Customers.CardsModel>(cardsModelDto).Cards;
        }

        public async Task DeleteCardAsync(int cardId)
        {
            var (httpStatusCode, _) = await customerApiService.DeleteCardAsync(cardId);
            if (httpStatusCode == HttpStatusCode.Unauthorized)
            {
                await accountService.LogoutAsync();
                throw new CustomException("Token-ul de autentificare a expirat");
            }

            if (httpStatusCode != HttpStatusCode.OK)
                throw new CustomException(Defaults.GenericErrorMessage);
        }
    }
}
