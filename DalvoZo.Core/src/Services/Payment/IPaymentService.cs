/*
 * Lists the customer's saved cards and deletes a card by its id.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

namespace DalvoZo.Core.Services.Payment
{
    public interface IPaymentService
    {
        Task<IList<Models.Customers.CardModel>> GetCustomerCardsAsync();
        Task DeleteCardAsync(int cardId);
    }
}
