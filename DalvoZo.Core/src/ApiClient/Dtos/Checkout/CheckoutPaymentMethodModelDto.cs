/*
 * Payment method step model that carries only whether reward points are used.
 */
namespace DalvoZo.Core.ApiClient.Dtos.Checkout
{
    public sealed record CheckoutPaymentMethodModelDto : ModelDto
    {
        public bool UseRewardPoints { get; set; }
    }
}
