/*
 * One payment method, identified by its system name, with display name, description, fee text,
 * logo URL and a Selected flag.
 */
namespace DalvoZo.Core.ApiClient.Dtos.Checkout
{
    public sealed record CorePaymentMethodModelDto : ModelDto
    {
        public string PaymentMethodSystemName { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public string Fee { get; set; }
        public bool Selected { get; set; }
        public string LogoUrl { get; set; }
    }
}
