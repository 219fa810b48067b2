/*
 * Bundles the one-page checkout's step models (billing, shipping, shipping method, payment method
 * and confirmation) with the terms-of-service flag into one record. Its ToString prints each step
 * in turn.
 */
namespace DalvoZo.Core.ApiClient.Dtos.Checkout
{
    public sealed record CoreOnePageCheckoutModelDto : ModelDto
    {
        /// <summary>
        /// Each step starts as a fresh, empty instance, so a new page model has no null step; an
        /// object initializer or a deserializer can still replace any of them.
        /// </summary>
        public CoreOnePageCheckoutModelDto()
        {
            BillingAddress = new CoreCheckoutBillingAddressModelDto();
            ShippingAddress = new CoreCheckoutShippingAddressModelDto();
            SelectShippingMethod = new CoreSelectShippingMethodModelDto();
            SelectPaymentMethod = new CoreSelectPaymentMethodModelDto();
            Confirm = new CoreCheckoutConfirmModelDto();
        }

        public CoreCheckoutBillingAddressModelDto BillingAddress { get; set; }
        public CoreCheckoutShippingAddressModelDto ShippingAddress { get; set; }
        public CoreSelectShippingMethodModelDto SelectShippingMethod { get; set; }
        public CoreSelectPaymentMethodModelDto SelectPaymentMethod { get; set; }
        public CoreCheckoutConfirmModelDto Confirm { get; set; }

        //UI properties 
        public bool TermsOfService { get; set; }

        protected override bool PrintMembers(System.Text.StringBuilder builder)
        {
            // The comma is added only when ModelDto reported that it wrote members.
            if (base.PrintMembers(builder))
            {
                builder.Append(", ");
            }

            builder.Append("BillingAddress = ");
            // Each step is appended through its own ToString, so the output nests that step's
            // printed members inside this record's output.
            builder.Append(BillingAddress);
            builder.Append(", ShippingAddress = ");
            builder.Append(ShippingAddress);
            builder.Append(", SelectShippingMethod = ");
            builder.Append(SelectShippingMethod);
            builder.Append(", SelectPaymentMethod = ");
            builder.Append(SelectPaymentMethod);
            builder.Append(", Confirm = ");
            builder.Append(Confirm);
            builder.Append(", TermsOfService = ");
            builder.Append(TermsOfService.ToString());
            return true;
        }
    }
}
