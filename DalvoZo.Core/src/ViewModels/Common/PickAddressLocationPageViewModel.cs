/*
 * Backs a location picker page that keeps the full list in AvailableLocations and a view narrowed
 * by SearchTerm in FilteredLocations. The user either taps a listed item or confirms typed text.
 * Both paths clear Disabled on the shown items, pop the page and then raise LocationChangedEvent.
 * The event carries a (CurrentStep, SelectListItem) tuple in AddingNewEventArgs.NewObject, so the
 * listener can tell which step the result belongs to.
 */
using DalvoZo.Core.Domain;
using DalvoZo.Core.Models.SpecificationAtributes;
using DalvoZo.Core.Views.Common;
using System;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.CommunityToolkit.ObjectModel;

namespace DalvoZo.Core.ViewModels.Common
{
    public sealed class PickAddressLocationPageViewModel : BaseViewModel
    {
        #region Fields

        private string title;
        private string placeholder;
        private bool allowOpenText;
        private ObservableRangeCollection<SelectListItem> availableLocations;
        private ObservableRangeCollection<SelectListItem> filteredLocations;
        private string selectedLocation;

        #endregion

        #region Constructor

        public PickAddressLocationPageViewModel() : base(true)
        {

        }

        #endregion

        #region Properties

        public ChoosingLocationStep CurrentStep { get; set; }
        public string SearchTerm { get; set; }

        public string Title
        {
            get => title;
            set
            {
                title = value;
                OnPropertyChanged();
            }
        }
        public string Placeholder
        {
            get => placeholder;
            set
            {
                placeholder = value;
                OnPropertyChanged();
            }
        }
        public bool AllowOpenText
        {
            get => allowOpenText;
            set
            {
                allowOpenText = value;
                OnPropertyChanged();
            }
        }

        public ObservableRangeCollection<SelectListItem> AvailableLocations
        {
            get => availableLocations;
            set
            {
                // Assigning a new list also resets the filter: FilteredLocations then refers to
                // the same collection instance, so every item shows again.
                availableLocations = value;
                FilteredLocations = availableLocations;
                OnPropertyChanged();
            }
        }
        public ObservableRangeCollection<SelectListItem> FilteredLocations
        {
            get => filteredLocations;
            set
            {
                filteredLocations = value;
                OnPropertyChanged();
            }
        }

        public string SelectedLocation
        {
            get => selectedLocation;
            set
            {
                selectedLocation = value;
                OnPropertyChanged();
            }
        }

        public IAsyncCommand<SelectListItem> LocationCommand => new AsyncCommand<SelectListItem>(LocationPressedAsync);
        public IAsyncCommand FilterLocationsCommand => new AsyncCommand(FilterLocationsAsync);
        public IAsyncCommand ConfirmCommand => new AsyncCommand(ConfirmPressedAsync);

        /// <summary>
        /// Needs a handler before LocationCommand or ConfirmCommand runs, since both invoke it
        /// directly without a null check.
        /// </summary>
        public EventHandler LocationChangedEvent { get; set; }

        #endregion

        #region Methods

        private async Task LocationPressedAsync(SelectListItem selectListItem)
        {
            if (selectListItem == null)
            {
                return;
            }

            // Re-reads the item from FilteredLocations by Value, so the event carries the list's
            // own instance; if no item matches, null is reported.
            SelectListItem selectedLocation = FilteredLocations.FirstOrDefault(location => location.Value == selectListItem.Value);

            AddingNewEventArgs eventArgs = new AddingNewEventArgs
            {
                NewObject = (CurrentStep, selectedLocation)
            };

            // Only items in the current filtered view have Disabled cleared; items filtered out
            // keep their state.
            foreach (SelectListItem location in FilteredLocations)
            {
                location.Disabled = false;
            }

            // The page is popped before the event is raised, so the listener runs after the picker
            // has closed.
            await MainPagesContainerPage.PopAsync();

            LocationChangedEvent.Invoke(this, eventArgs);
        }

        private Task FilterLocationsAsync()
        {
            // Keeps items whose Text contains SearchTerm under invariant, case-insensitive rules;
            // e.g. "sof" keeps "Sofia". The result is a new collection, so AvailableLocations is
            // left unchanged.
            FilteredLocations = new ObservableRangeCollection<SelectListItem>(AvailableLocations.Where(location => location.Text.Contains(SearchTerm, StringComparison.InvariantCultureIgnoreCase)));

            return Task.CompletedTask;
        }

        private async Task ConfirmPressedAsync()
        {
            // Typed text is reported as a selected item with Value "0", read from the
            // SelectedLocation backing field.
            AddingNewEventArgs eventArgs = new AddingNewEventArgs
            {
                NewObject = (CurrentStep, new SelectListItem
                {
                    Selected = true,
                    Text = selectedLocation,
                    Value = "0"
                })
            };

            foreach (SelectListItem location in FilteredLocations)
            {
                location.Disabled = false;
            }

            await MainPagesContainerPage.PopAsync();

            LocationChangedEvent.Invoke(this, eventArgs);
        }

        #endregion
    }
}
