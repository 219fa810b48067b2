/*
 * Gathers every checkout step into one object: billing address, shipping address, shipping method,
 * payment method, confirmation and terms acceptance, plus a custom property bag. The four step
 * models and TermsOfService notify when replaced, so swapping a whole step refreshes bindings to
 * it, while Confirm and CustomProperties do not.
 */
using System.Collections.Generic;

namespace DalvoZo.Core.Models.Checkout;

public sealed class CoreOnePageCheckoutModel : SimpleModel
{
    public Dictionary<string, object> CustomProperties { get; set; }
    public CoreCheckoutConfirmModel Confirm { get; set; }

    private CoreCheckoutBillingAddressModel billingAddress;
    public CoreCheckoutBillingAddressModel BillingAddress { get => billingAddress; set { billingAddress = value; OnPropertyChanged(nameof(BillingAddress)); } }

    private CoreCheckoutShippingAddressModel shippingAddress;
    public CoreCheckoutShippingAddressModel ShippingAddress { get => shippingAddress; set { shippingAddress = value; OnPropertyChanged(nameof(ShippingAddress)); } }

    private CoreSelectShippingMethodModel selectShippingMethod;
    public CoreSelectShippingMethodModel SelectShippingMethod { get => selectShippingMethod; set { selectShippingMethod = value; OnPropertyChanged(nameof(SelectShippingMethod)); } }

    private CoreSelectPaymentMethodModel selectPaymentMethod;
    public CoreSelectPaymentMethodModel SelectPaymentMethod { get => selectPaymentMethod; set { selectPaymentMethod = value; OnPropertyChanged(nameof(SelectPaymentMethod)); } }

    /// <summary>
    /// TermsOfService starts false, and nothing here ties it to TermsOfServiceOnOrderConfirmPage in
    /// the totals.
    /// </summary>
    private bool termsOfService;
    public bool TermsOfService { get => termsOfService; set { termsOfService = value; OnPropertyChanged(nameof(TermsOfService)); } }
}
