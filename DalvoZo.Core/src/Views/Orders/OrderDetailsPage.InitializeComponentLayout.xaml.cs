/*
 * Builds the order details page in code; triggers show plain total text instead of the split price
 * when OrderTotalValue is null.
 */
using DalvoZo.Core.ViewModels.Orders;
using System.Diagnostics.CodeAnalysis;
using Xamarin.Forms;

namespace DalvoZo.Core.Views.Orders
{
    public sealed partial class OrderDetailsPage : BaseContentPage<OrderDetailsPageViewModel>
    {
        private Grid PageGrid;
        private Grid NavigationBar;

        private void InitializeComponent()
        {
            var backButton = new Button { Text = "Back", HorizontalOptions = LayoutOptions.Start };
            backButton.SetBinding(Button.CommandProperty, "BackCommand");

            var downloadInvoiceButton = new Button { Text = "Invoice", HorizontalOptions = LayoutOptions.End };
            downloadInvoiceButton.SetBinding(Button.CommandProperty, "DownloadInvoiceCommand");
            downloadInvoiceButton.SetBinding(VisualElement.IsVisibleProperty, "OrderDetails.CanDownloadInvoice");

            NavigationBar = new Grid
            {
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = GridLength.Auto },
                    new ColumnDefinition { Width = GridLength.Star },
                    new ColumnDefinition { Width = GridLength.Auto }
                }
            };
            NavigationBar.Children.Add(backButton, 0, 0);
            NavigationBar.Children.Add(downloadInvoiceButton, 2, 0);

            var statusIndicator = new BoxView
            {
                WidthRequest = 10,
                HeightRequest = 10,
                CornerRadius = 5,
                VerticalOptions = LayoutOptions.Center
            };
            statusIndicator.SetBinding(BoxView.ColorProperty, "OrderDetails.OrderStatusColor");

            var statusLabel = new Label { VerticalOptions = LayoutOptions.Center };
            statusLabel.SetBinding(Label.TextColorProperty, "OrderDetails.OrderStatusColor");

            var orderNumberLabel = new Label { FontAttributes = FontAttributes.Bold };
            orderNumberLabel.SetBinding(Label.TextProperty, "OrderDetails.CustomOrderNumber");

            var createdOnLabel = new Label();
            createdOnLabel.SetBinding(Label.TextProperty, "OrderDetails.CreatedOn");

            statusLabel.SetBinding(Label.TextProperty, "OrderDetails.OrderStatus");

            var statusLayout = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Children = { statusIndicator, statusLabel }
            };

            var totalTrigger = new DataTrigger(typeof(Label))
            {
                Binding = new Binding("OrderDetails.OrderTotalValue"),
                Value = null
            };
            totalTrigger.Setters.Add(new Setter { Property = VisualElement.IsVisibleProperty, Value = true });

            var orderTotalLabel = new Label { IsVisible = false };
            orderTotalLabel.Triggers.Add(totalTrigger);
            orderTotalLabel.SetBinding(Label.TextProperty, "OrderDetails.OrderTotal");

            var priceTrigger = new DataTrigger(typeof(StackLayout))
            {
                Binding = new Binding("OrderDetails.OrderTotalValue"),
                Value = null
            };
            priceTrigger.Setters.Add(new Setter { Property = VisualElement.IsVisibleProperty, Value = false });

            var integerPartLabel = new Label { FontAttributes = FontAttributes.Bold };
            integerPartLabel.SetBinding(Label.TextProperty, "OrderDetails.OrderTotalValue.IntegerPart");

            var decimalPartLabel = new Label { FontSize = 10 };
            decimalPartLabel.SetBinding(Label.TextProperty, "OrderDetails.OrderTotalValue.DecimalPart");

            var priceLayout = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Spacing = 0,
                Children = { integerPartLabel, decimalPartLabel }
            };
            priceLayout.Triggers.Add(priceTrigger);

            var shipmentsView = new CollectionView();
            shipmentsView.SetBinding(VisualElement.IsVisibleProperty, "HasShipments");
            shipmentsView.SetBinding(ItemsView.ItemsSourceProperty, "Shipments");

            var companyLayout = new StackLayout();
            companyLayout.SetBinding(VisualElement.IsVisibleProperty, "OrderDetails.BillingAddress.IsNotEmptyCompany");

            var companyLabel = new Label();
            companyLabel.SetBinding(Label.TextProperty, "OrderDetails.BillingAddress.Company");
            companyLabel.SetBinding(VisualElement.IsVisibleProperty, "OrderDetails.BillingAddress.IsNotEmptyCompany");

            var companySeparator = new BoxView { HeightRequest = 1, Color = Color.LightGray };
            companySeparator.SetBinding(VisualElement.IsVisibleProperty, "OrderDetails.BillingAddress.IsNotEmptyCompany");

            companyLayout.Children.Add(companyLabel);
            companyLayout.Children.Add(companySeparator);

            var contentLayout = new StackLayout
            {
                Padding = new Thickness(16),
                Children =
                {
                    orderNumberLabel,
                    createdOnLabel,
                    statusLayout,
                    orderTotalLabel,
                    priceLayout,
                    shipmentsView,
                    companyLayout
                }
            };

            PageGrid = new Grid
            {
                RowDefinitions =
                {
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Star }
                }
            };
            PageGrid.Children.Add(NavigationBar, 0, 0);
            PageGrid.Children.Add(new ScrollView { Content = contentLayout }, 0, 1);

            Content = PageGrid;
        }
    }
}
