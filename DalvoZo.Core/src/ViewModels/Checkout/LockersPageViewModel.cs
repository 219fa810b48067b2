/*
 * Lets the user choose a pickup locker through a cascade of state, city and locker lists, then
 * saves the choice. InitializeAsync loads the states of InitialCountryId and selects one. That
 * selection's setter starts FetchCitiesAsync, which selects a city, whose setter in turn starts
 * FetchLockersAsync. That call replaces Lockers, centres the map and re-applies SelectedLockerId.
 * Map pins lead back to lockers through MarkerClicked, and ConfirmCommand saves the locker, raises
 * LockerSelectedEvent and pops the page.
 */
using DalvoZo.Core.ApiClient.Services.Checkout;
using DalvoZo.Core.ApiClient.Services.Country;
using DalvoZo.Core.Models.Checkout;
using DalvoZo.Core.Models.SpecificationAtributes;
using DalvoZo.Core.Services.DependencyServices;
using DalvoZo.Core.Views.Common;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using Xamarin.CommunityToolkit.ObjectModel;
using Xamarin.Forms;
using Xamarin.Forms.Maps;

namespace DalvoZo.Core.ViewModels.Checkout
{
    public sealed class LockersPageViewModel : BaseViewModel
    {
        private readonly ICheckoutApiService checkoutApiService;
        private readonly ICountryApiService countryApiService;

        private Pin selectedPin;
        private SelectListItem selectedStateProvince;
        private SelectListItem selectedCity;

        private ObservableRangeCollection<SelectListItem> availableStates;
        private ObservableRangeCollection<SelectListItem> availableCities;

        private ObservableRangeCollection<LockerModel> lockers;

        private Position position;
        private LockerModel selectedLocker;

        #region Initializers

        /// <summary>
        /// Both option lists start empty so bound pickers have a collection before any fetch
        /// completes; Lockers stays null until the first successful locker load.
        /// </summary>
        public LockersPageViewModel(ICheckoutApiService checkoutApiService, ICountryApiService countryApiService) : base(enableContentRating: true)
        {
            this.checkoutApiService = checkoutApiService;
            this.countryApiService = countryApiService;

            AvailableStates = new ObservableRangeCollection<SelectListItem>();
            AvailableCities = new ObservableRangeCollection<SelectListItem>();
        }

        /// <inheritdoc/>
        public override async Task InitializeAsync()
        {
            // The states fetch runs alongside the base initialisation; InitialCountryId must
            // already hold an integer string, or int.Parse throws before either task is awaited.
            await Task.WhenAll(new List<Task>()
            {
                base.InitializeAsync(),
                FetchStatesAsync(int.Parse(InitialCountryId))
            });
        }

        #endregion

        #region Commands

        /// <summary>
        /// Each read of this property builds a new AsyncCommand around the same handler.
        /// </summary>
        public IAsyncCommand ConfirmCommand => new AsyncCommand(ConfirmPressedAsync);

        /// <summary>
        /// Steps run in order: require a locker, save it on the server, notify the listener, then
        /// close the page. A failed step shows a toast and stops there, so no event is raised and
        /// the page stays open.
        /// </summary>
        private async Task ConfirmPressedAsync()
        {
            if (SelectedLocker == null)
            {
                DependencyService.Resolve<IToastNotificationService>().LongAlert("Selectați un punct de ridicare");
                return;
            }

            (HttpStatusCode status, _) = await checkoutApiService.SaveLockerAsync(SelectedLocker.Id);
            if (status != HttpStatusCode.OK)
            {
                DependencyService.Resolve<IToastNotificationService>().LongAlert("Eroare la salvarea punctului de ridicare");
                return;
            }

            var eventArgs = new AddingNewEventArgs { NewObject = SelectedLocker };
            // Invoke is called directly, so a handler must be attached to LockerSelectedEvent
            // before the user can confirm.
            LockerSelectedEvent.Invoke(this, eventArgs);

            await MainPagesContainerPage.PopAsync(true);
        }
        #endregion

        #region Properties

        public string InitialCountryId { get; set; }
        public string InitialStateProvinceId { get; set; }
        public string InitialCityId { get; set; }

        /// <summary>
        /// Zero means no preselection; any other value is matched against locker Ids after every
        /// locker load.
        /// </summary>
        public int SelectedLockerId { get; set; }

        public Pin SelectedPin
        {
            get => selectedPin;
            set
            {
                selectedPin = value;
                OnPropertyChanged();
            }
        }

        public SelectListItem SelectedStateProvince
        {
            get => selectedStateProvince;

            set
            {
                selectedStateProvince = value;

                if (selectedStateProvince != null)
                {
                    // The city fetch is started on the thread pool and not awaited, so this setter
                    // returns before cities arrive. Setting null leaves the current cities and
                    // lockers in place.
                    Task.Run(async () => await FetchCitiesAsync(selectedStateProvince.Value));
                }

                OnPropertyChanged();
            }
        }

        public SelectListItem SelectedCity
        {
            get => selectedCity;

            set
            {
                selectedCity = value;

                if (selectedCity != null)
                {
                    // Starts a locker reload for the current state and city without awaiting it.
                    Task.Run(FetchLockersAsync);
                }

                OnPropertyChanged();
            }
        }

        public ObservableRangeCollection<SelectListItem> AvailableStates
        {
            get => availableStates;
            set
            {
                availableStates = value;
                OnPropertyChanged();
            }
        }

        public ObservableRangeCollection<SelectListItem> AvailableCities
        {
            get => availableCities;
            set
            {
                availableCities = value;
                OnPropertyChanged();
            }
        }

        public ObservableRangeCollection<LockerModel> Lockers
        {
            get => lockers;
            set
            {
                lockers = value;
                OnPropertyChanged();
            }
        }

        public Position Position
        {
            get => position;
            set
            {
                position = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Lockers are matched by Name rather than by reference, because the list is rebuilt on
        /// each load. The setter clears Selected on the previous match, sets it on the new one and
        /// replaces SelectedPin. A null value only clears the stored locker. Lockers must be loaded
        /// before a non-null value is assigned.
        /// </summary>
        private LockerModel SelectedLocker
        {
            get => selectedLocker;
            set
            {
                if (value != null)
                {
                    var previousLocker = selectedLocker == null ? null : Lockers.FirstOrDefault(l => l.Name == selectedLocker.Name);
                    if (previousLocker != null)
                    {
                        previousLocker.Selected = false;
                    }
                    
                    var currentLocker = Lockers.FirstOrDefault(l => l.Name == value.Name);
                    if (currentLocker != null)
                    {
                        currentLocker.Selected = true;
                    }

                    SelectedPin = new Pin
                    {
                        Address = value.ShortAddress,
                        Label = value.Name,
                        Position = new Position(value.Latitude, value.Longitude)
                    };
                }

                selectedLocker = value;

                OnPropertyChanged();
            }
        }

        public EventHandler LockerSelectedEvent { get; set; }

        #endregion

        #region Methods

        /// <summary>
        /// The pin's Label is compared with locker names. If nothing matches, SelectedLocker
        /// becomes null and the map position is left unchanged.
        /// </summary>
        public void MarkerClicked(Pin pin)
        {
            SelectedLocker = Lockers.FirstOrDefault(locker => locker.Name == pin.Label);

            if (SelectedLocker != null)
            {
                Position = SelectedLocker.Position;
            }
        }

        private async Task FetchStatesAsync(int countryId)
        {
            (HttpStatusCode status, var result) = await countryApiService.GetStateProvincesByCountryId(countryId, true);
            if (status != HttpStatusCode.OK)
            {
                return;
            }

            // Ids are kept as strings, so the later comparison with InitialStateProvinceId is a
            // string comparison.
            List<SelectListItem> statesList = result.Select(stateProvince => new SelectListItem
            {
                Text = stateProvince.Name,
                Value = stateProvince.Id.ToString()
            }).ToList();

            AvailableStates = new ObservableRangeCollection<SelectListItem>(statesList);

            // Falls back to the first state. With an empty list the selection is null, and no city
            // fetch starts.
            SelectedStateProvince = AvailableStates.FirstOrDefault(s => s.Value == InitialStateProvinceId) ?? AvailableStates.FirstOrDefault();
        }

        private async Task FetchCitiesAsync(string stateProvinceId)
        {
            (HttpStatusCode status, var result) = await checkoutApiService.GetCitiesByStateProvinceIdForLockers(stateProvinceId, true, true);
            if (status != HttpStatusCode.OK)
            {
                return;
            }

            List<SelectListItem> citiesList = result.Select(city => new SelectListItem
            {
                Text = city.Name,
                Value = city.Id.ToString()
            }).ToList();

            // This method runs inside Task.Run from the state setter, so the bound collection and
            // selection are updated on the UI thread.
            Device.BeginInvokeOnMainThread(() =>
            {
                AvailableCities = new ObservableRangeCollection<SelectListItem>(citiesList);

                // Assigning the city here triggers FetchLockersAsync through the SelectedCity
                // setter.
                SelectedCity = AvailableCities.FirstOrDefault(c => c.Value == InitialCityId) ?? AvailableCities.FirstOrDefault();
            });
        }

        private async Task FetchLockersAsync()
        {
            (HttpStatusCode status, var result) = await checkoutApiService.GetLockersAsync(new ApiClient.Dtos.Checkout.ChooseLockerModelDto
            {
                CityId = SelectedCity == null ? (int?)null : int.Parse(SelectedCity.Value),
                CountyId = int.Parse(SelectedStateProvince.Value)
            });

            if (status != HttpStatusCode.OK)
            {
                return;
            }

            // This call is awaited so that Lockers already holds the new list when its count and
            // contents are read below.
            await Device.InvokeOnMainThreadAsync(() => { Lockers = new ObservableRangeCollection<LockerModel>(App.Mapper.Map<List<LockerModel>>(result.Lockers)); });

            if (Lockers.Count == 0)
            {
                return;
            }

            // The bounds start at opposite extremes, so the first locker sets all four and later
            // lockers only widen them.
            double minLatitude = 85.05112878;
            double minLongitude = 180;
            double maxLatitude = -85.05112878;
            double maxLongitude = -180;

            foreach (LockerModel locker in lockers)
            {
                minLatitude = Math.Min(minLatitude, locker.Position.Latitude);
                minLongitude = Math.Min(minLongitude, locker.Position.Longitude);

                maxLatitude = Math.Max(maxLatitude, locker.Position.Latitude);
                maxLongitude = Math.Max(maxLongitude, locker.Position.Longitude);
            }

            Device.BeginInvokeOnMainThread(() =>
            {
                // Centres the map on the middle of the bounding box, not on the mean of the
                // points. For example, lockers at (44.4, 26.1) and (46.8, 23.6) give (45.6,
                // 24.85).
                Position = new Position((minLatitude + maxLatitude) / 2, (minLongitude + maxLongitude) / 2);

                // Preselection runs after the list is replaced, so the Name-based matching in
                // SelectedLocker finds the new items.
                if (SelectedLockerId != 0)
                {
                    SelectedLocker = Lockers.FirstOrDefault(l => l.Id == SelectedLockerId);
                }
            });
        }
        #endregion
    }
}
