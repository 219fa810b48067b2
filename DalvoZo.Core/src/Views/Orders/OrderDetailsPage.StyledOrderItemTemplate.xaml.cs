/*
 * Shows one order: the constructor fills four summary cells from the order header and hands the
 * order id to the view model, while CreateOrderItemTemplate builds each order line's card in code.
 * Each card binds to an OrderItemModel, and tapping it runs the page view model's ProductCommand
 * with that item's ProductId. FindResource supplies the colours, styles and fonts, checking the
 * page's own resources before the application's.
 */
using DalvoZo.Core.Domain;
using DalvoZo.Core.Models.Orders;
using DalvoZo.Core.Models.Sundries;
using DalvoZo.Core.Services.Alert;
using DalvoZo.Core.Views.Products;
using System;
using System.Globalization;
using Xamarin.CommunityToolkit.Effects;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DalvoZo.Core.Views.Orders
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public sealed partial class OrderDetailsPage : BaseContentPage<ViewModels.Orders.OrderDetailsPageViewModel>
    {
        public OrderDetailsPage(OrderHeaderModel orderReference)
        {
            InitializeComponent();

            this.Init();
            this.Title = $"Your Order {orderReference.ReferenceNumber}";

            this.firstEntryCell.Text = Messages.Stock;
            // With UnitsInOrder of 3 this shows "3x " followed by the products text.
            this.firstEntryCell.Detail = $"{orderReference.UnitsInOrder}x" + " " + Messages.Products;
            this.secondEntryCell.Text = Messages.TotalOrder;
            // The total is appended with its default ToString, so its decimal separator follows
            // the current culture.
            this.secondEntryCell.Detail = $"{Messages.Currency}" + orderReference.OrderTotal;
            this.thirdEntryCell.Text = Messages.Status;
            this.thirdEntryCell.Detail = orderReference.OrderStatus;
            this.fourthEntryCell.Text = Messages.OrderDate;
            // The date's string form must be exactly eight digits in year, month, day order;
            // ParseExact throws FormatException otherwise, and the result is shown as
            // day/month/year.
            this.fourthEntryCell.Detail = DateTime.ParseExact(orderReference.OrderDate.ToString(), "yyyyMMdd",
                                                System.Globalization.CultureInfo.InvariantCulture)
                                                .ToString("dd/MM/yyyy");

            this.ViewModel.OrderId = orderReference.OrderId;

            // IOS have some issues wull buttons
            if (Device.RuntimePlatform == Device.iOS)
                btnRefreshState.CornerRadius = 40;

        }

        private DataTemplate CreateOrderItemTemplate()
        {
            // The factory runs for each item the list realizes, so every card gets its own
            // controls and resource lookups.
            return new DataTemplate(() =>
            {
                var containerFrame = new Frame
                {
                    BorderColor = (Color)this.FindResource("Gray14"),
                    Style = (Style)this.FindResource("ContainerFrameStyle"),
                };
                // The card's own BindingContext is the OrderItemModel, so the command is found on
                // the nearest ancestor whose BindingContext is an OrderDetailsPageViewModel.
                containerFrame.SetBinding(TouchEffect.CommandProperty,
                    new Binding("ProductCommand",
                        source: new RelativeBindingSource(RelativeBindingSourceMode.FindAncestorBindingContext,
                                                          typeof(ViewModels.Orders.OrderDetailsPageViewModel))));
                // This path is relative to the item, so the command receives the tapped product's
                // id.
                containerFrame.SetBinding(TouchEffect.CommandParameterProperty, nameof(OrderItemModel.ProductId));
                TouchEffect.SetNativeAnimation(containerFrame, true);
                // A dynamic resource is resolved through the element's resource chain by key and
                // follows later changes to that key, unlike the one-time FindResource lookups.
                containerFrame.SetDynamicResource(TouchEffect.NativeAnimationColorProperty, "TransparentBlackColor");

                var skuLabel = new Label
                {
                    HorizontalOptions = LayoutOptions.Center,
                    HorizontalTextAlignment = TextAlignment.Center,
                    FontSize = 14,
                    Style = (Style)this.FindResource("MediumLabelStyle"),
                };
                skuLabel.SetBinding(Label.TextProperty, nameof(OrderItemModel.Sku), stringFormat: "SKU: {0}");

                var productNameLabel = new Label
                {
                    HorizontalOptions = LayoutOptions.Center,
                    HorizontalTextAlignment = TextAlignment.Center,
                    FontSize = 14,
                    FontFamily = (string)this.FindResource("EuclidCircularBold"),
                    TextColor = (Color)this.FindResource("PrimaryColor"),
                    Style = (Style)this.FindResource("MediumLabelStyle"),
                };
                productNameLabel.SetBinding(Label.TextProperty, nameof(OrderItemModel.ProductName));

                var separatorFrame = new Frame
                {
                    Margin = new Thickness(4),
                    Style = (Style)this.FindResource("HorizontalSeparatorFrameStyle"),
                };

                var unitPriceLabel = new Label
                {
                    HorizontalOptions = LayoutOptions.Center,
                    HorizontalTextAlignment = TextAlignment.Start,
                    FontSize = 14,
                    TextColor = (Color)this.FindResource("BlackColor"),
                    Style = (Style)this.FindResource("MediumLabelStyle"),
                };
                unitPriceLabel.SetBinding(Label.TextProperty, nameof(OrderItemModel.UnitPrice), stringFormat: "Preț: {0}");

                var quantityLabel = new Label
                {
                    HorizontalOptions = LayoutOptions.Center,
                    HorizontalTextAlignment = TextAlignment.Start,
                    FontSize = 14,
                    TextColor = (Color)this.FindResource("BlackColor"),
                    Style = (Style)this.FindResource("MediumLabelStyle"),
                };
                // The second of the two equal star columns, so price and quantity each take half
                // the row; unitPriceLabel stays in the default column 0.
                Grid.SetColumn(quantityLabel, 1);
                quantityLabel.SetBinding(Label.TextProperty, nameof(OrderItemModel.Quantity), stringFormat: "Cantitate: {0}");

                var priceGrid = new Grid
                {
                    ColumnDefinitions =
                    {
                        new ColumnDefinition { Width = GridLength.Star },
                        new ColumnDefinition { Width = GridLength.Star },
                    },
                };
                // Both labels sit in the grid's default single row, side by side.
                priceGrid.Children.Add(unitPriceLabel);
                priceGrid.Children.Add(quantityLabel);

                var subTotalLabel = new Label
                {
                    HorizontalOptions = LayoutOptions.Center,
                    HorizontalTextAlignment = TextAlignment.Start,
                    FontSize = 14,
                    TextColor = (Color)this.FindResource("BlackColor"),
                    Style = (Style)this.FindResource("MediumLabelStyle"),
                };
                subTotalLabel.SetBinding(Label.TextProperty, nameof(OrderItemModel.SubTotal), stringFormat: "Total: {0}");

                var contentLayout = new StackLayout
                {
                    Padding = new Thickness(10, 20),
                    Spacing = 10,
                };
                // Order of adding sets the vertical order: SKU, name, separator, price and
                // quantity row, subtotal.
                contentLayout.Children.Add(skuLabel);
                contentLayout.Children.Add(productNameLabel);
                contentLayout.Children.Add(separatorFrame);
                contentLayout.Children.Add(priceGrid);
                contentLayout.Children.Add(subTotalLabel);

                containerFrame.Content = contentLayout;
                return containerFrame;
            });
        }

        /// <summary>
        /// Casts at the call sites assume the stored type; a resource of another type throws
        /// InvalidCastException.
        /// </summary>
        private object FindResource(string key)
        {
            if (this.Resources != null && this.Resources.TryGetValue(key, out var value))
                return value;

            // The ResourceDictionary indexer throws KeyNotFoundException when the key is in
            // neither dictionary.
            return Application.Current.Resources[key];
        }
    }
}
