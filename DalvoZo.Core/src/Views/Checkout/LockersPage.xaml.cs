/*
 * Seeds the view model with a starting country, state or province, city and locker, plus a handler
 * for a chosen locker, then builds the XAML and pushes the top buttons below the status bar. Map
 * pin clicks go to the view model, and a button opens a sheet.
 */
using DalvoZo.Core.ViewModels.Checkout;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Maps;
using Xamarin.Forms.Xaml;

namespace DalvoZo.Core.Views.Checkout
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public sealed partial class LockersPage : BaseContentPage<LockersPageViewModel>
    {
        public LockersPage(EventHandler lockerSelectedEvent,
                           string countryId,
                           string stateProvinceId,
                           string cityId,
                           int lockerId = 0)
        {
            // The view model comes from BindingContext before InitializeComponent, so these values
            // are set before the XAML is built.
            LockersPageViewModel viewModel = (LockersPageViewModel)BindingContext;

            viewModel.LockerSelectedEvent = lockerSelectedEvent;
            viewModel.InitialCountryId = countryId;
            viewModel.InitialStateProvinceId = stateProvinceId;
            viewModel.InitialCityId = cityId;
            viewModel.SelectedLockerId = lockerId;

            InitializeComponent();

            ResolveStatusBarHeight();
        }

        protected override void ResolveStatusBarHeight()
        {
            // Top margin is 6 plus the status bar height, so a 24 bar gives 30.
            NavigationButton.Margin = new Thickness(16, 6 + App.StatusBarHeight, 0, 0);
            SearchButton.Margin = new Thickness(0, 6 + App.StatusBarHeight, 0, 0);
        }

        private async void ButtonPressedAsync(object sender, EventArgs e)
        {
            await Sheet.OpenSheetAsync();
        }

        private void PinMarkerClicked(object sender, PinClickedEventArgs e)
        {
            // A null sender is ignored; any other sender is cast to Pin.
            if (sender != null)
            {
                ((LockersPageViewModel)BindingContext).MarkerClicked((Pin)sender);
            }
        }
    }
}
