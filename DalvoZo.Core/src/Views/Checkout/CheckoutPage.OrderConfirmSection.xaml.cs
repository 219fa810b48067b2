/*
 * Builds the checkout page's order-confirmation block in code. It holds the order total, a price
 * split into integer and decimal parts, a reward-points note, a terms checkbox, an error message,
 * the place-order button and a busy indicator. No values are set here. Every text, visibility
 * state and command comes from binding paths that resolve against the inherited binding context,
 * so the returned tree fills in only once it sits under a context that exposes these paths.
 */
using DalvoZo.Core.ViewModels.Checkout;
using Xamarin.Forms;

namespace DalvoZo.Core.Views.Checkout
{
    public sealed partial class CheckoutPage : BaseContentPage<CheckoutPageViewModel>
    {
        private View CreateOrderConfirmSection()
        {
            var totalCurrencyLabel = new Label();
            totalCurrencyLabel.SetBinding(Label.TextProperty, nameof(CheckoutPageViewModel.Currency));

            var orderTotalLabel = new Label();
            orderTotalLabel.SetBinding(Label.TextProperty, "CoreOpcModel.Confirm.Totals.OrderTotal");

            var orderTotalValueLayout = new StackLayout { Orientation = StackOrientation.Horizontal };
            orderTotalValueLayout.SetBinding(Element.ClassIdProperty, "CoreOpcModel.Confirm.Totals.OrderTotalValue");

            var orderTotalPositionLayout = new StackLayout { Orientation = StackOrientation.Horizontal };
            orderTotalPositionLayout.SetBinding(Element.ClassIdProperty, nameof(CheckoutPageViewModel.CurrencyPosition));

            var orderTotalCurrencyLabel = new Label();
            orderTotalCurrencyLabel.SetBinding(Label.TextProperty, nameof(CheckoutPageViewModel.Currency));

            var integerPartSpan = new Span();
            // Both spans go into one label's FormattedText, so the integer part and then the
            // decimal part render as one continuous run of text.
            integerPartSpan.SetBinding(Span.TextProperty, "CoreOpcModel.Confirm.Totals.OrderTotalValue.IntegerPart");

            var decimalPartSpan = new Span();
            decimalPartSpan.SetBinding(Span.TextProperty, "CoreOpcModel.Confirm.Totals.OrderTotalValue.DecimalPart");

            var priceLabel = new Label
            {
                FormattedText = new FormattedString { Spans = { integerPartSpan, decimalPartSpan } }
            };

            var pricePositionLayout = new StackLayout { Orientation = StackOrientation.Horizontal };
            pricePositionLayout.SetBinding(Element.ClassIdProperty, nameof(CheckoutPageViewModel.CurrencyPosition));

            var priceCurrencyLabel = new Label();
            priceCurrencyLabel.SetBinding(Label.TextProperty, nameof(CheckoutPageViewModel.Currency));

            // The resulting row reads left to right: the currency label inside its own layout,
            // then the price followed by a second currency label.
            pricePositionLayout.Children.Add(priceLabel);
            pricePositionLayout.Children.Add(priceCurrencyLabel);
            orderTotalPositionLayout.Children.Add(orderTotalCurrencyLabel);
            orderTotalValueLayout.Children.Add(orderTotalPositionLayout);
            orderTotalValueLayout.Children.Add(pricePositionLayout);

            var rewardPointsLabel = new Label();
            rewardPointsLabel.SetBinding(Label.TextProperty, "CoreOpcModel.Confirm.Totals.WillEarnRewardPoints");
            // The same value drives both the label's text and its visibility, so it has to convert
            // to a string for one and to a bool for the other.
            rewardPointsLabel.SetBinding(VisualElement.IsVisibleProperty, "CoreOpcModel.Confirm.Totals.WillEarnRewardPoints");

            var termsTapGesture = new TapGestureRecognizer();
            // Tapping anywhere on the terms row runs the toggle command. The checkbox below is
            // also bound two-way to TermsOfService, so checking it directly writes back to the
            // model as well.
            termsTapGesture.SetBinding(TapGestureRecognizer.CommandProperty, nameof(CheckoutPageViewModel.TermsAndConditionsToggleCommand));

            var termsCheckBox = new CheckBox();
            termsCheckBox.SetBinding(CheckBox.IsCheckedProperty, "CoreOpcModel.TermsOfService", BindingMode.TwoWay);

            var termsLayout = new StackLayout { Orientation = StackOrientation.Horizontal };
            // The whole terms row is hidden unless TermsOfServiceOnOrderConfirmPage is true.
            termsLayout.SetBinding(VisualElement.IsVisibleProperty, "CoreOpcModel.Confirm.Totals.TermsOfServiceOnOrderConfirmPage");
            termsLayout.GestureRecognizers.Add(termsTapGesture);
            termsLayout.Children.Add(termsCheckBox);

            var errorLabel = new Label();
            // Visibility comes from ShowError rather than from Error, so a non-empty Error stays
            // hidden until ShowError turns true.
            errorLabel.SetBinding(VisualElement.IsVisibleProperty, nameof(CheckoutPageViewModel.ShowError));
            errorLabel.SetBinding(Label.TextProperty, nameof(CheckoutPageViewModel.Error));

            var placeOrderButton = new Button();
            // No caption is set here. The button's enabled state follows the bound command's
            // CanExecute.
            placeOrderButton.SetBinding(Button.CommandProperty, nameof(CheckoutPageViewModel.PlaceOrderCommand));

            var busyIndicator = new ActivityIndicator();
            busyIndicator.SetBinding(ActivityIndicator.IsRunningProperty, nameof(CheckoutPageViewModel.IsBusy));

            // Children stack vertically in the listed order, from the total at the top down to the
            // busy indicator.
            return new StackLayout
            {
                Children =
                {
                    totalCurrencyLabel,
                    orderTotalLabel,
                    orderTotalValueLayout,
                    rewardPointsLabel,
                    termsLayout,
                    errorLabel,
                    placeOrderButton,
                    busyIndicator
                }
            };
        }
    }
}
