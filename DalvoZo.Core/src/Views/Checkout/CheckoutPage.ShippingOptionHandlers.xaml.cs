/*
 * Event handlers on the checkout page react to selections in the shipping method, shipping option,
 * delivery address and pick-up lists. SubscribeEvents wires them to the view model. They toggle
 * the SelectorDetails panel and copy names and addresses into ViewModel.ShippingAddress and, for
 * the first shipping option, into PaymentInfo. The two async handlers poll ViewModel.IsBusy and
 * continue only once it is false. Each navigation re-runs CreateContent, which re-inflates the
 * XAML and hides the details panel again.
 */
using System;
using System.Linq;
using System.Threading.Tasks;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DalvoZo.Core.Views.Checkout
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public sealed partial class CheckoutPage : BaseContentPage<ViewModels.Checkout.CheckoutPageViewModel>
    {
        protected override void CreateContent()
        {
            // InitializeComponent must run first so the named controls such as SelectorDetails
            // exist before they are touched.
            InitializeComponent();

            SelectorDetails.IsVisible = false;
            LoadMap();
        }

        protected override void SubscribeEvents()
        {
            ViewModel.Navigation.Navigated += CheckoutPage_Navigated;
            ViewModel.ShippingMethodOptions.ItemSelected += UpdateShippingMethodOptions;
            ViewModel.ShippingOptions.ItemSelected += UpdateShippingOptions;
            ViewModel.ShippingPickUpOptions.ItemSelected += UpdateShippingPickUpOptions;

            // Delivery address selections go to the same handler as shipping options, which is why
            // that handler accepts a sender matching either list's selected item.
            ViewModel.DeliveryAddress.ItemSelected += UpdateShippingOptions;
        }

        DataTemplate CreateShippingMethodsHintTemplate()
        {
            return new DataTemplate(() =>
            {
                var hint = new Label
                {
                    HorizontalTextAlignment = TextAlignment.Center,
                    Style = FindStyle("BaseLabelStyle"),
                    Text = "Metodele de expediere se vor afișa după selectarea adresei de expediere sau a punctului de ridicare"
                };
                // A dynamic resource rather than a fixed colour lets the label follow later
                // changes to the Gray10 resource.
                hint.SetDynamicResource(Label.TextColorProperty, "Gray10");
                return hint;
            });
        }

        /// <summary>
        /// Page resources are searched before application resources. Null is returned when the key
        /// is absent in both or its value is not a Style, because of the as cast.
        /// </summary>
        Style FindStyle(string key)
        {
            if (Resources != null && Resources.TryGetValue(key, out var style))
                return style as Style;

            if (Application.Current?.Resources != null && Application.Current.Resources.TryGetValue(key, out style))
                return style as Style;

            return null;
        }

        void LoadMap()
        {
        }

        void MoveToCurrentLocation(Models.Checkout.CoreSimpleDisplayMethodPickUp pickUp)
        {
            var isResolved = double.TryParse(pickUp.Latitude, out var lattitude);
            isResolved = isResolved && double.TryParse(pickUp.Longitude, out var longitude);

            if (!isResolved)
                return;
        }


        async void UpdateShippingMethodOptions(object sender, EventArgs e)
        {
            // Events raised by any item other than the current selection are ignored.
            if (!sender.Equals(ViewModel.ShippingMethodOptions.SelectedItem))
                return;

            // Polls every 10 ms and has no upper bound, so the handler resumes only after the view
            // model stops being busy.
            while (ViewModel.IsBusy)
                await Task.Delay(10);

            //Will always have to have one shipping method selectedItem
            if (ViewModel.ShippingPickUpOptions.Any(x => x.IsSelected)) //switch to shipping to me
                ViewModel.ShippingPickUpOptions.First(x => x.IsSelected).IsSelected = false;

            SelectorDetails.IsVisible = true;

            var options = ViewModel.ShippingMethodOptions.SelectedItem as Models.Checkout.CoreSimpleDisplayMethod;
            // No selection, the delivery method or the ship-to-myself method hides the panel. Any
            // other method leaves it shown for choosing a pick-up point.
            if (options is null ||
                options.Id == ViewModel.ShippingDeliveryMethodId ||
                options.Id == ViewModel.ShippingMyselfMethodId)
            {
                SelectorDetails.IsVisible = false;
            }
            else
            {
                // IndexOf yields -1 when no pick-up is selected. For example, with no selection
                // and three pick-ups, the index falls back to 0. With an empty list the method
                // returns and the panel stays visible.
                var scrollIndex = ViewModel.ShippingPickUpOptions.ToList().IndexOf(ViewModel.ShippingPickUpOptions.FirstOrDefault(x => x.IsSelected));
                if (scrollIndex < 0)
                {
                    if (!ViewModel.ShippingPickUpOptions.Any())
                        return;
                    scrollIndex = 0;
                }
                SelectorPickUpLocations.ScrollTo(scrollIndex, ScrollToPosition.Center, true);

                // Only items of the pick-up type are passed on for map positioning.
                if (scrollIndex >= 0 &&
                    ViewModel.ShippingPickUpOptions[scrollIndex] is Models.Checkout.CoreSimpleDisplayMethodPickUp pickUp)
                {
                    MoveToCurrentLocation(pickUp);
                }
            }
        }

        void UpdateShippingOptions(object sender, EventArgs e)
        {
            // Uses reference comparison, unlike the Equals checks in the other two handlers.
            if (sender != ViewModel.ShippingOptions.SelectedItem &&
                sender != ViewModel.DeliveryAddress.SelectedItem)
                return;

            var selectedAddress = ViewModel.ShippingOptions.FirstOrDefault(x => x.IsSelected);
            SelectorDetails.IsVisible = true;

            // The first shipping option copies the delivery contact into both ShippingAddress and
            // PaymentInfo, so payment details mirror the delivery address.
            if (ViewModel.ShippingOptions[0] == selectedAddress)
            {
                ViewModel.ShippingAddress.FirstName = ViewModel.DeliveryAddress.FirstName;
                ViewModel.ShippingAddress.LastName = ViewModel.DeliveryAddress.LastName;
                ViewModel.ShippingAddress.Address = ViewModel.DeliveryAddress.SelectedItem?.Address;

                ViewModel.PaymentInfo.FirstName = ViewModel.DeliveryAddress.FirstName;
                ViewModel.PaymentInfo.LastName = ViewModel.DeliveryAddress.LastName;
                ViewModel.PaymentInfo.Address = ViewModel.DeliveryAddress.SelectedItem?.Address;
                ViewModel.PaymentInfo.Email = ViewModel.DeliveryAddress.Email;
                ViewModel.PaymentInfo.Phone = ViewModel.DeliveryAddress.Phone;
            }

            if (selectedAddress is null)
            {
                SelectorDetails.IsVisible = false;
            }
            else
            {
                // This runs after the copy above. ShippingAddress therefore ends with the selected
                // option's values, while PaymentInfo keeps the delivery values.
                ViewModel.ShippingAddress.Address = selectedAddress.Address;

                ViewModel.ShippingAddress.FirstName = selectedAddress.FirstName;
                ViewModel.ShippingAddress.LastName = selectedAddress.LastName;
            }
        }

        async void UpdateShippingPickUpOptions(object sender, EventArgs e)
        {
            if (!sender.Equals(ViewModel.ShippingPickUpOptions.SelectedItem))
                return;

            while (ViewModel.IsBusy)
                await Task.Delay(10);

            // A selected item that is not of the pick-up type becomes null and hides the panel.
            var options = ViewModel.ShippingPickUpOptions.SelectedItem as Models.Checkout.CoreSimpleDisplayMethodPickUp;

            if (options is null)
            {
                SelectorDetails.IsVisible = false;
            }
            else
            {
                ViewModel.ShippingAddress.Address = options.Address;

                ViewModel.ShippingAddress.FirstName = options.FirstName;
                ViewModel.ShippingAddress.LastName = options.LastName;
                MoveToCurrentLocation(options);
            }
        }

        void CheckoutPage_Navigated(object sender, Xamarin.Forms.Internals.NavigatedEventArgs e)
        {
            // Re-inflates the page on every navigation, which also resets SelectorDetails to
            // hidden.
            CreateContent();
            LoadMap();
        }
    }
}
