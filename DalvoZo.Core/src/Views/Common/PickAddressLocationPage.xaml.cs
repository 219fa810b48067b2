/*
 * Shows a page for choosing a location from a supplied list at a given step: the constructor fills
 * the existing view model, subscribes the caller's handler to its location change event, then
 * loads the layout and moves the header below the status bar.
 */
using System;
using System.Collections.Generic;
using DalvoZo.Core.Controls;
using DalvoZo.Core.Domain;
using DalvoZo.Core.Models.SpecificationAtributes;
using DalvoZo.Core.ViewModels.Common;
using Xamarin.CommunityToolkit.ObjectModel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DalvoZo.Core.Views.Common
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PickAddressLocationPage : BaseContentPage<PickAddressLocationPageViewModel>
    {
        public PickAddressLocationPage(ChoosingLocationStep currentStep,
                                       string title,
                                       string placeholder,
                                       IEnumerable<SelectListItem> locations,
                                       EventHandler eventHandler,
                                       bool allowOpenText = false)
        {
            // BindingContext must already hold this view model at this point, or the following
            // assignment throws.
            var context = (PickAddressLocationPageViewModel)BindingContext;
            context.CurrentStep = currentStep;
            context.Title = title;
            context.Placeholder = placeholder;
            context.AllowOpenText = allowOpenText;
            context.AvailableLocations = new ObservableRangeCollection<SelectListItem>(locations);
            context.LocationChangedEvent += eventHandler;
            this.InitializeComponent();
            // Runs after InitializeComponent because NavigationBar and PageGrid exist only once
            // the XAML has loaded.
            ResolveStatusBarHeight();
        }

        protected override void ResolveStatusBarHeight()
        {
            this.NavigationBar.Padding = new Thickness(0, App.StatusBarHeight, 0, 0);

            // The header row grows by the status bar height, so a height of 24 gives 74; the
            // middle row fits its content and the last row fills the rest.
            PageGrid.RowDefinitions = new RowDefinitionCollection
            {
                new RowDefinition { Height = 50 + App.StatusBarHeight },
                new RowDefinition { Height = GridLength.Auto },
                new RowDefinition { Height = GridLength.Star }
            };
        }
    }
}
