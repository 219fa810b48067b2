/*
 * Builds the billing-address and payment sections of the order details page in code, each as a
 * vertical StackLayout of controls bound by path to nested properties under OrderDetails. Two
 * static helpers make the labels: one binds Text to a path, and the other does the same and also
 * hides the label while that value is an empty string. Nothing is bound until the returned views
 * sit in a tree whose BindingContext has those properties.
 */
using DalvoZo.Core.ViewModels.Base;
using DalvoZo.Core.ViewModels.Orders;
using DalvoZo.Core.Views.Base;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DalvoZo.Core.Views.Orders
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public sealed partial class OrderDetailsPage : BaseContentPage<OrderDetailsPageViewModel>
    {
        /// <summary>
        /// The trailing dot lets a field name be appended directly, so BillingAddressPath + "City"
        /// gives the nested path "OrderDetails.BillingAddress.City".
        /// </summary>
        private const string BillingAddressPath = "OrderDetails.BillingAddress.";

        /// <summary>
        /// The order of the Children.Add calls sets the top-to-bottom order on screen; only
        /// Address1 and ZipPostalCode can hide themselves.
        /// </summary>
        private View CreateBillingAddressView()
        {
            var billingAddressLayout = new StackLayout();

            billingAddressLayout.Children.Add(CreateBoundLabel(BillingAddressPath + "FirstName"));

            var companyLabel = new Label();
            // Visibility follows IsNotEmptyCompany under the same billing-address object.
            companyLabel.SetBinding(VisualElement.IsVisibleProperty, BillingAddressPath + "IsNotEmptyCompany");
            billingAddressLayout.Children.Add(companyLabel);

            billingAddressLayout.Children.Add(CreateBoundLabel(BillingAddressPath + "LastName"));
            billingAddressLayout.Children.Add(CreateBoundLabel(BillingAddressPath + "Email"));
            billingAddressLayout.Children.Add(CreateBoundLabel(BillingAddressPath + "PhoneNumber"));
            billingAddressLayout.Children.Add(CreateBoundLabel(BillingAddressPath + "CountryName"));
            billingAddressLayout.Children.Add(CreateBoundLabel(BillingAddressPath + "StateProvinceName"));
            billingAddressLayout.Children.Add(CreateBoundLabel(BillingAddressPath + "City"));
            billingAddressLayout.Children.Add(CreateHiddenWhenEmptyLabel(BillingAddressPath + "Address1"));
            billingAddressLayout.Children.Add(CreateHiddenWhenEmptyLabel(BillingAddressPath + "ZipPostalCode"));

            return billingAddressLayout;
        }

        private View CreatePaymentView()
        {
            var paymentLayout = new StackLayout();

            paymentLayout.Children.Add(CreateHiddenWhenEmptyLabel("OrderDetails.PaymentMethod"));
            paymentLayout.Children.Add(CreateBoundLabel("OrderDetails.PaymentMethodStatus"));

            var repostPaymentButton = new Button();
            // The button is shown only while CanRePostProcessPayment is true.
            repostPaymentButton.SetBinding(VisualElement.IsVisibleProperty, "OrderDetails.CanRePostProcessPayment");
            paymentLayout.Children.Add(repostPaymentButton);

            return paymentLayout;
        }

        /// <summary>
        /// The binding has only a path, so it resolves against the label's BindingContext, which is
        /// inherited from its parent once the label is added to the page.
        /// </summary>
        private static Label CreateBoundLabel(string path)
        {
            var label = new Label();
            label.SetBinding(Label.TextProperty, path);
            return label;
        }

        private static Label CreateHiddenWhenEmptyLabel(string path)
        {
            var label = CreateBoundLabel(path);

            // The trigger watches the same path as the Text binding and applies IsVisible = false
            // only while the value equals string.Empty; when the value changes to anything else,
            // the setter is undone and the label shows again.
            var emptyTrigger = new DataTrigger(typeof(Label))
            {
                Binding = new Binding(path),
                Value = string.Empty
            };
            emptyTrigger.Setters.Add(new Setter { Property = VisualElement.IsVisibleProperty, Value = false });
            label.Triggers.Add(emptyTrigger);

            return label;
        }
    }
}
