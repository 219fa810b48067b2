/*
 * Builds the countdown page's bindings in code after the XAML loads. It ties page visibility to
 * the counter flag, adds four labels showing parts of the remaining time, and links the navigation
 * button's enabled state and tap command. Each path resolves against the page's binding context.
 */
using System;
using DalvoZo.Core.ViewModels.Common;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DalvoZo.Core.Views.Common
{
    [XamlCompilation (XamlCompilationOptions.Compile)]
    public sealed partial class BlackFridayCountdownPage : BaseContentPage<BlackFridayCountdownPageViewModel>
    {
        public BlackFridayCountdownPage()
        {
            // This must run first so that BlackFridayCounter and NavigationButton are set before
            // they are used below.
            InitializeComponent();

            this.SetBinding(IsVisibleProperty, new Binding(
                nameof(ViewModel.IsCounterEnabled)));

            // The order of these adds is the order the labels appear: days, hours, minutes,
            // seconds.
            BlackFridayCounter.Children.Add(CreateCounterLabel(nameof(TimeSpan.Days)));
            BlackFridayCounter.Children.Add(CreateCounterLabel(nameof(TimeSpan.Hours)));
            BlackFridayCounter.Children.Add(CreateCounterLabel(nameof(TimeSpan.Minutes)));
            BlackFridayCounter.Children.Add(CreateCounterLabel(nameof(TimeSpan.Seconds)));

            NavigationButton.SetBinding(IsEnabledProperty, new Binding(
                nameof(ViewModel.IsStoreClosed)));

            var navigationTap = new TapGestureRecognizer();
            navigationTap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding(
                nameof(ViewModel.BackCommand)));
            NavigationButton.GestureRecognizers.Add(navigationTap);
        }

        private static Label CreateCounterLabel(string part)
        {
            var label = new Label();
            // A path such as "CounterRemainingTime.Hours" reads a TimeSpan component, not a total.
            // For 1 day 3 hours, Days shows 1 and Hours shows 3.
            label.SetBinding(Label.TextProperty, new Binding(
                $"{nameof(BlackFridayCountdownPageViewModel.CounterRemainingTime)}.{part}"));
            return label;
        }
    }
}
