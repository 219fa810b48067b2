/*
 * Checkout response naming the method to redirect to, with an optional Id.
 */
namespace DalvoZo.Core.ApiClient.Dtos.Checkout
{
    public record CheckoutRedirectResponse : BaseDto
    {
        public string RedirectToMethod { get; set; }

        public int? Id { get; set; }
    }
}
