/*
 * Checkout confirmation state: whether terms of service show on this page, a minimum order total
 * warning, and a list of other warnings.
 */
using System.Collections.Generic;

namespace DalvoZo.Core.ApiClient.Dtos.Checkout
{
    public sealed record CheckoutConfirmModelDto : ModelDto
    {
        public bool TermsOfServiceOnOrderConfirmPage { get; set; }
        public string MinOrderTotalWarning { get; set; }
        public List<string> Warnings { get; set; }
    }
}
