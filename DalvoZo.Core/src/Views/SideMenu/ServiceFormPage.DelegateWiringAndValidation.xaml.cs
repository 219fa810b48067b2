/*
 * Connects the service form's XAML controls and view model to the page's own dialogs, launchers,
 * location services and form checks. The constructor binds named controls to the view model and
 * hands page methods to its delegate properties. The view model can then open action sheets,
 * alerts, mail and WhatsApp, GPS prompts and validation without holding a reference to the page. A
 * product-and-invoice section is also built in code, and its red labels show the invalid flags
 * that ValidateForm raises. One static cancellation source is shared by RequestGPS and
 * CancelGPSTask.
 */
using DalvoZo.Core.ViewModels;
using DalvoZo.Core.ViewModels.SideMenu;
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DalvoZo.Core.Views.SideMenu
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public sealed partial class ServiceFormPage : BaseContentPage<ServiceFormPageViewModel>
    {
        public ServiceFormPage()
        {
            // InitializeComponent must run first, because the named controls used below are only
            // created by it.
            InitializeComponent();
            
            // Each named control gets the view model as its binding context, so its XAML bindings
            // resolve against the view model's properties.
            EntryVehiclePlate.BindingContext             = ViewModel;
            PickerVehicleBrand.BindingContext            = ViewModel;
            PickerVehicleModel.BindingContext            = ViewModel;
            PickerVehicleColor.BindingContext            = ViewModel;
            PickerBankAccount.BindingContext             = ViewModel;
            PickerPaymentCondition.BindingContext        = ViewModel;
            PickerPaymentForms.BindingContext            = ViewModel;
            PickerServiceStatus.BindingContext           = ViewModel;
            PickerTechnician.BindingContext              = ViewModel;
            CheckBoxServiceEmployee.BindingContext       = ViewModel;
            CheckBoxShowVehiclePlate.BindingContext      = ViewModel;
            CollectionViewDefectives.BindingContext      = ViewModel;
            EditorDefectivesDescription.BindingContext   = ViewModel;
            EditorServiceNotes.BindingContext            = ViewModel;
            EditorTermTexts.BindingContext               = ViewModel;

            // All eight picker delegates point to DisplayActionSheet, so each picker prompt in the
            // view model appears as a native action sheet and returns the chosen button text.
            ViewModel.PickVehicleColor                   = DisplayActionSheet;
            ViewModel.PickVehicleBrand                   = DisplayActionSheet;
            ViewModel.PickVehicleModel                   = DisplayActionSheet;
            ViewModel.PickBankAccount                    = DisplayActionSheet;
            ViewModel.PickServiceStatus                  = DisplayActionSheet;
            ViewModel.PickTechnician                     = DisplayActionSheet;
            ViewModel.PickPaymentCondition               = DisplayActionSheet;
            ViewModel.PickPaymentForm                    = DisplayActionSheet;
            ViewModel.ShareTextViaWhatsAppAsync          = OpenWhatsApp;
            ViewModel.ShareTextViaEmailAsync             = OpenMailApp;
            ViewModel.ValidateServiceForm                = ValidateForm;
            // ConfirmAsync goes to the two-button DisplayAlert overload, which returns true when
            // the accept button is tapped; RequestEnableGPSAccess relies on this.
            ViewModel.ConfirmAsync                       = DisplayAlert;
            ViewModel.RequestGPSUpdateAsync              = RequestGPS;
            ViewModel.RequestEnableGPSAsync              = RequestEnableGPSAccess;
            ViewModel.ReloadDataEvent                    = ReloadData;
            ViewModel.UpdateAndShowUpdateLocationMapAsync= UpdateAndShowUpdateLocationMapAsync;

            // Only on Android do the three editors get a fixed height of 100; other platforms keep
            // the XAML sizing.
            if (DeviceInfo.Platform == DevicePlatform.Android)
            {
                EditorServiceNotes.HeightRequest = 100;
                EditorDefectivesDescription.HeightRequest = 100;
                EditorTermTexts.HeightRequest = 100;
            }
        }

        /// <summary>
        /// Builds the accessories, defectives and invoice controls in code; every binding path is
        /// relative to the view model, which becomes the section's binding context at the end and
        /// passes down to all children.
        /// </summary>
        private View CreateProductAndInvoiceSection()
        {
            var collectionProductAccessories = new CollectionView();
            // Binding paths starting with "ServiceSheet." reach into the sheet object exposed by
            // the view model, not into the view model itself.
            collectionProductAccessories.SetBinding(ItemsView.ItemsSourceProperty, "ServiceSheet.AvailableProductAccessories");

            var entryOtherProductAccessories = new Entry();
            entryOtherProductAccessories.SetBinding(VisualElement.IsVisibleProperty, "ServiceSheet.ShowOtherProductAccessories");
            entryOtherProductAccessories.SetBinding(Entry.TextProperty, "ServiceSheet.OtherProductAccessories");

            var labelProductAccessoriesInvalid = new Label { Text = "Campo requerido", TextColor = Color.Red };
            // These "Campo requerido" labels are bound to view-model flags that ValidateForm sets,
            // so they appear only after a validation pass marks the field invalid.
            labelProductAccessoriesInvalid.SetBinding(VisualElement.IsVisibleProperty, nameof(ServiceFormPageViewModel.ProductAccesoryInvalid));

            var layoutProductDefectives = new StackLayout();
            // Disabling this layout also disables every child added to it below, so the whole
            // defectives block follows ProductDefectivesEnabled.
            layoutProductDefectives.SetBinding(VisualElement.IsEnabledProperty, "ServiceSheet.ProductDefectivesEnabled");

            var labelProductDefectivesRequired = new Label { Text = "*", TextColor = Color.Red };
            labelProductDefectivesRequired.SetBinding(VisualElement.IsVisibleProperty, "ServiceSheet.ProductDefectivesRequired");

            var collectionProductDefectives = new CollectionView();
            collectionProductDefectives.SetBinding(ItemsView.ItemsSourceProperty, "ServiceSheet.AvailableProductDefectives");

            var entryOtherProductDefectives = new Entry();
            // The binding path uses the property name ShowOtherProductDeffectives as spelled, the
            // same name ValidateForm writes.
            entryOtherProductDefectives.SetBinding(VisualElement.IsVisibleProperty, "ServiceSheet.ShowOtherProductDeffectives");
            entryOtherProductDefectives.SetBinding(Entry.TextProperty, "ServiceSheet.OtherProductDefectives");

            var labelProductDefectivesInvalid = new Label { Text = "Campo requerido", TextColor = Color.Red };
            labelProductDefectivesInvalid.SetBinding(VisualElement.IsVisibleProperty, nameof(ServiceFormPageViewModel.ProductDefectivesInvalid));

            layoutProductDefectives.Children.Add(labelProductDefectivesRequired);
            layoutProductDefectives.Children.Add(collectionProductDefectives);
            layoutProductDefectives.Children.Add(entryOtherProductDefectives);
            layoutProductDefectives.Children.Add(labelProductDefectivesInvalid);

            var entryInvoiceNumber = new Entry();
            entryInvoiceNumber.SetBinding(VisualElement.IsEnabledProperty, "ServiceSheet.InvoiceNumberEnabled");
            entryInvoiceNumber.SetBinding(Entry.TextProperty, "ServiceSheet.InvoiceNumber");

            var labelInvoiceNumberRequired = new Label { Text = "*", TextColor = Color.Red };
            labelInvoiceNumberRequired.SetBinding(VisualElement.IsVisibleProperty, "ServiceSheet.InvoiceNumberRequired");

            var labelInvoiceNumberInvalid = new Label { Text = "Campo requerido", TextColor = Color.Red };
            labelInvoiceNumberInvalid.SetBinding(VisualElement.IsVisibleProperty, nameof(ServiceFormPageViewModel.InvoiceNumberInvalid));

            var datePickerInvoiceDate = new DatePicker();
            datePickerInvoiceDate.SetBinding(VisualElement.IsEnabledProperty, "ServiceSheet.InvoiceDateEnabled");
            datePickerInvoiceDate.SetBinding(DatePicker.DateProperty, "ServiceSheet.InvoiceDate");
            // Besides the two-way-style date binding, picking a date also runs the handler below,
            // which triggers invoice number loading.
            datePickerInvoiceDate.DateSelected += DatePickerInvoiceDate_DateSelected;

            var labelInvoiceDateRequired = new Label { Text = "*", TextColor = Color.Red };
            labelInvoiceDateRequired.SetBinding(VisualElement.IsVisibleProperty, "ServiceSheet.InvoiceDateRequired");

            var labelInvoiceDateInvalid = new Label { Text = "Campo requerido", TextColor = Color.Red };
            labelInvoiceDateInvalid.SetBinding(VisualElement.IsVisibleProperty, nameof(ServiceFormPageViewModel.InvoiceDateInvalid));

            var entryInvoiceValue = new Entry();
            entryInvoiceValue.SetBinding(VisualElement.IsEnabledProperty, "ServiceSheet.InvoiceValueEnabled");
            entryInvoiceValue.SetBinding(Entry.TextProperty, "ServiceSheet.InvoiceValue");

            // Setting BindingContext here, after the bindings were declared, lets all nested
            // bindings resolve once the section is attached.
            var section = new StackLayout
            {
                BindingContext = ViewModel,
                Children =
                {
                    collectionProductAccessories,
                    entryOtherProductAccessories,
                    labelProductAccessoriesInvalid,
                    layoutProductDefectives,
                    entryInvoiceNumber,
                    labelInvoiceNumberRequired,
                    labelInvoiceNumberInvalid,
                    datePickerInvoiceDate,
                    labelInvoiceDateRequired,
                    labelInvoiceDateInvalid,
                    entryInvoiceValue
                }
            };

            return section;
        }

        /// <summary>
        /// Writes the chosen date into the sheet and sets LoadInvoiceNumber on the view model; the
        /// method has nothing to await, so it ends with a completed task.
        /// </summary>
        private async void DatePickerInvoiceDate_DateSelected(object sender, DateChangedEventArgs e)
        {
            ViewModel.ServiceSheet.InvoiceDate = e.NewDate;

            ViewModel.LoadInvoiceNumber = true;

            await Task.CompletedTask;
        }

        /// <summary>
        /// Copies the checkbox state straight into the sheet's IsPersonalService flag.
        /// </summary>
        private async void CheckBoxServiceEmployee_CheckedChanged(object sender, CheckedChangedEventArgs e)
        {
            ViewModel.ServiceSheet.IsPersonalService = e.Value;

            await Task.CompletedTask;
        }

        /// <summary>
        /// Opens the device mail composer through a mailto URI; subject and body are URI-escaped,
        /// and a null subject or body becomes an empty string, while the address is inserted as
        /// given.
        /// </summary>
        private async Task OpenMailApp(string address, string subject, string body)
        {
            try
            {
                string mailUrl = Device.RuntimePlatform == Device.Android
                    ? "mailto:{0}?subject={1}&body={2}"
                    : "message:{1}?={2}&body={3}";

                // On iOS the URI is rebuilt here and launched, so the format string chosen above
                // is not what iOS opens.
                if (DeviceInfo.Platform == DevicePlatform.iOS)
                {
                    mailUrl = $"mailto:{address}?subject={Uri.EscapeDataString(subject ?? string.Empty)}&body={Uri.EscapeDataString(body ?? string.Empty)}";

                    await Launcher.OpenAsync(new Uri(mailUrl));

                    return;
                }

                if (DeviceInfo.Platform == DevicePlatform.Android)
                {
                    var fromAdress   = ViewModel.CurrentEmailAccount != null ? $"from={ViewModel.CurrentEmailAccount.Email}&" : "" ;

                    mailUrl = $"mailto:{address}?{fromAdress}subject={Uri.EscapeDataString(subject ?? string.Empty)}&body={Uri.EscapeDataString(body ?? string.Empty)}";
                    await Launcher.OpenAsync(new Uri(mailUrl));

                    return;
                }
            }
            catch (Exception ex)
            {
                // Any failure while building or launching the URI is shown to the user as an alert
                // with the exception message instead of being thrown.
                await DisplayAlert("Mensaje", ex.Message, "Ok");
            }
        }

        private async Task OpenWhatsApp(string text)
        {
            // The text is placed into the WhatsApp URI without escaping, and any launcher
            // exception goes back to the calling view model.
            await Launcher.OpenAsync($"whatsapp://send?text={text}");
        }

        /// <summary>
        /// Static, so every instance of this page shares one cancellation source for the pending
        /// GPS request.
        /// </summary>
        static CancellationTokenSource venue_cts    = null;

        private async Task RequestGPS()
        {
            // Each call replaces the shared source, so CancelGPSTask cancels only the most recent
            // request.
            venue_cts = new CancellationTokenSource();

            var geolocationRequest = new GeolocationRequest(GeolocationAccuracy.Best);
            var location           = await Geolocation.GetLocationAsync(geolocationRequest, venue_cts.Token);
        }
        private async Task RequestLocationAccess()
        {
            // Checks the "always" location permission and asks for it only when it is not yet
            // granted.
            var status = await Permissions.CheckStatusAsync<Permissions.LocationAlways>();

            if (status != PermissionStatus.Granted)
            {
                var request = await Permissions.RequestAsync<Permissions.LocationAlways>();

            }
        }
        private async Task RequestGPSAccess()
        {
            var status = await Permissions.CheckStatusAsync<Permissions.LocationAlways>();

            if (status != PermissionStatus.Granted)
            {
                var request = await Permissions.RequestAsync<Permissions.LocationAlways>();
            }
        }
        private async Task RequestEnableGPSAccess()
        {
            // Uses a platform service from DependencyService to see whether location is switched
            // on at the device level, which is separate from app permission.
            bool locationEnabled     = DependencyService.Get<ILocationEnabled>().IsLocationEnabled();

            if (!locationEnabled)
            {
                // The prompt goes through the view model's ConfirmAsync, which the constructor
                // wired to DisplayAlert; settings open only when the user taps "Abrir".
                if (await ViewModel.ConfirmAsync("Mensaje", "GPS deshabilitado. Quiere abrir la configuración del dispostivo para habilitarlo?", "Abrir", "Cancelar"))
                    DependencyService.Get<ILocationEnabled>().OpenSettings();
            }

            await Task.CompletedTask;
        }
        private async Task RequestEnableLocationService()
        {
            bool locationEnabled = DependencyService.Get<ILocationEnabled>().IsLocationEnabled();

            if (!locationEnabled)
            {
                if (await ViewModel.ConfirmAsync("Mensaje", "GPS deshabilitado. Quiere abrir la configuración del dispostivo para habilitarlo?", "Abrir", "Cancelar"))
                    DependencyService.Get<ILocationEnabled>().OpenSettings();
            }

            await Task.CompletedTask;
        }

        /// <summary>
        /// Returns a best-accuracy fix, or the last known location if none comes back; the result
        /// can still be null, and every failure ends in an alert and a null return.
        /// </summary>
        public async Task<Location> GetCurrentLocationAsync()
        {
            try
            {
                var request  = new GeolocationRequest(GeolocationAccuracy.Best);
                var location = await Geolocation.GetLocationAsync(request);

                if (location == null) 
                    location = await Geolocation.GetLastKnownLocationAsync();

                string locationName = location?.IsFromMockProvider == true
                    ? "is Fake GPS <>"
                    : "is real GPS<>";

                return location;
            }
            catch (FeatureNotEnabledException featureEx)
            {
                
                // Thrown when location is turned off on the device; the specific handlers come
                // before the general one so their tailored messages win.
                await DisplayAlert("Feature not enabled", $"Enable the {featureEx.Message} feature and try again", "Aceptar");
            }
            catch (PermissionException)
            {
                
                await DisplayAlert("No Permissions", "Please allow the usage of this feature on your device", "Aceptar");
            }
            catch (Exception ex)
            {
                await DisplayAlert("Error obteninedo la ubicación", ex.Message, "Aceptar");
            }
            return null;
        }
        public void CancelGPSTask()
        {
            // Cancels any pending RequestGPS lookup and clears the field; calling it with no
            // pending request does nothing, because of the null-conditional call.
            venue_cts?.Cancel();

            venue_cts       = null;
        }

        public async Task ReloadData()
        {
            // State is reset before InitializeAsync runs, so the reload starts from a restored
            // view model and not from partly edited values.
            ViewModel.RestoreViewModel();
            await ViewModel.InitializeAsync();
        }

        private async Task ValidateForm()
        {
            // Derives the trip distance from the odometer readings, for example an end of 1500 and
            // a start of 1200 give a MileageTotal of 300.
            ViewModel.ServiceSheet.MileageTotal      = ViewModel.ServiceSheet.MileageEnd - ViewModel.ServiceSheet.MileageStart;

            // Each flag is ORed with its previous value, so once a field is marked invalid this
            // method never clears it; an empty or null text sets it.
            ViewModel.ProductAccesoryInvalid         = ViewModel.ProductAccesoryInvalid || string.IsNullOrEmpty(ViewModel.ServiceSheet.OtherProductAccessories);
            ViewModel.ProductDefectivesInvalid       = ViewModel.ProductDefectivesInvalid || string.IsNullOrEmpty(ViewModel.ServiceSheet.OtherProductDefectives);

            ViewModel.InvoiceNumberInvalid           = ViewModel.InvoiceNumberInvalid || string.IsNullOrEmpty(ViewModel.ServiceSheet.InvoiceNumber);
            ViewModel.InvoiceDateInvalid             = (ViewModel.InvoiceDateInvalid || ViewModel.ServiceSheet.InvoiceDate == null);

            // When the selected codes contain "10000", the "other" entry's visibility follows the
            // Selected state of the available item whose Value is "10000"; without that code or
            // lists, the entry is hidden.
            if (ViewModel.ServiceSheet.ProductAccesories   != null &&
                ViewModel.ServiceSheet.ProductAccesories.Contains("10000") &&
                ViewModel.ServiceSheet.AvailableProductAccessories != null)
            {
                ViewModel.ServiceSheet.ShowOtherProductAccessories = ViewModel.ServiceSheet.AvailableProductAccessories.ToList().Find(a => a.Value == "10000").Selected;
            }
            else
            {
                ViewModel.ServiceSheet.ShowOtherProductAccessories = false;
            }

            if (ViewModel.ServiceSheet.ProductDefectives   != null &&
                ViewModel.ServiceSheet.ProductDefectives.Contains("10000") &&
                ViewModel.ServiceSheet.AvailableProductDefectives != null)
            {
                ViewModel.ServiceSheet.ShowOtherProductDeffectives = ViewModel.ServiceSheet.AvailableProductDefectives.ToList().Find(a => a.Value == "10000").Selected;
            }
            else
            {
                ViewModel.ServiceSheet.ShowOtherProductDeffectives = false;
            }

            // Raises change notifications for the two invoice flags so the labels bound to them
            // re-read the new values.
            ViewModel.OnPropertyChanged(nameof(ViewModel.InvoiceNumberInvalid));
            ViewModel.OnPropertyChanged(nameof(ViewModel.InvoiceDateInvalid));
        }

        private async Task UpdateAndShowUpdateLocationMapAsync(double latitude, double longitude)
        {
        }
    }
}
