/*
 * Code-behind for an installment details page: each time the page appears it sets the view model's
 * back and more-details commands, and a set of entry TextChanged handlers copies typed text into
 * the three- or four-installment model held by the view model. Each handler writes one field: the
 * down payment, the total cost, or one fixed slot of the remaining payments list. Writes are
 * skipped while the binding context or the target model is still null, so text typed before the
 * model exists is not stored.
 */
using DalvoZo.Core.Models.Common;
using DalvoZo.Core.ViewModels.Payment;
using System;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DalvoZo.Core.Views.Payment
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public sealed partial class OneyInstallmentDetailsPage : BaseContentPage<OneyInstallmentDetailsPageViewModel>
    {
        /// <summary>
        /// Runs on every appearance, so both commands are rebuilt each time the page is shown again
        /// and replace the earlier instances.
        /// </summary>
        private async void Page_Appearing(object sender, EventArgs e)
        {
            // Pops this page off the view model's navigation stack with animation.
            this.BindingContext.BackCommand = new Xamarin.CommunityToolkit.ObjectModel.AsyncCommand(() =>
                this.BindingContext.NavigationService.Navigation.PopAsync(true));

            // Hands an external conditions document to the platform launcher, which opens it
            // outside the app.
            this.BindingContext.MoreDetailsCommand = new Xamarin.CommunityToolkit.ObjectModel.AsyncCommand(() =>
                Launcher.OpenAsync("https://sd.oney.fr/propriete-tempo/assets/pdf/ConditionsGE-OneyParFraction.pdf"));
        }

        #region Private methods

        // PayIn3
        private void OnDownPaymentTextChangedThreeInstallmentsModel(object sender, TextChangedEventArgs e)
        {
            // The null-conditional chain makes the handler do nothing until both the binding
            // context and its three-installment model are set.
            if (this.BindingContext?.InstallmentDetailsModel?.ThreeInstallmentsModel is not null)
            {
                // Stores the raw entry text with no parsing or validation, so "12,50" or an empty
                // string is kept exactly as typed.
                this.BindingContext.InstallmentDetailsModel.ThreeInstallmentsModel.DownPayment = e.NewTextValue;
            }
        }

        private void OnTotalCostTextChangedThreeInstallmentsModel(object sender, TextChangedEventArgs e)
        {
            if (this.BindingContext?.InstallmentDetailsModel?.ThreeInstallmentsModel is not null)
            {
                this.BindingContext.InstallmentDetailsModel.ThreeInstallmentsModel.TotalCost = e.NewTextValue;
            }
        }

        private void OnInstallmentPaymentsOneTextChangedThreeInstallmentsModel(object sender, TextChangedEventArgs e)
        {
            // Only null is checked here, so the list must already hold at least two entries,
            // because writing to an index past its end throws.
            if (this.BindingContext?.InstallmentDetailsModel?.ThreeInstallmentsModel?.RemainingInstallmentPayments is not null)
            {
                // Each remaining-payment entry maps to a fixed slot, with One going to index 0 and
                // Two going to index 1.
                this.BindingContext.InstallmentDetailsModel.ThreeInstallmentsModel.RemainingInstallmentPayments[0] = e.NewTextValue;
            }
        }

        private void OnInstallmentPaymentsTwoTextChangedThreeInstallmentsModel(object sender, TextChangedEventArgs e)
        {
            if (this.BindingContext?.InstallmentDetailsModel?.ThreeInstallmentsModel?.RemainingInstallmentPayments is not null)
            {
                this.BindingContext.InstallmentDetailsModel.ThreeInstallmentsModel.RemainingInstallmentPayments[1] = e.NewTextValue;
            }
        }

        // PayIn4
        private void OnDownPaymentTextChangedFourInstallmentsModel(object sender, TextChangedEventArgs e)
        {
            if (this.BindingContext?.InstallmentDetailsModel?.FourInstallmentsModel is not null)
            {
                this.BindingContext.InstallmentDetailsModel.FourInstallmentsModel.DownPayment = e.NewTextValue;
            }
        }

        private void OnTotalCostTextChangedFourInstallmentsModel(object sender, TextChangedEventArgs e)
        {
            if (this.BindingContext?.InstallmentDetailsModel?.FourInstallmentsModel is not null)
            {
                this.BindingContext.InstallmentDetailsModel.FourInstallmentsModel.TotalCost = e.NewTextValue;
            }
        }

        private void OnInstallmentPaymentsOneTextChangedFourInstallmentsModel(object sender, TextChangedEventArgs e)
        {
            if (this.BindingContext?.InstallmentDetailsModel?.FourInstallmentsModel?.RemainingInstallmentPayments is not null)
            {
                this.BindingContext.InstallmentDetailsModel.FourInstallmentsModel.RemainingInstallmentPayments[0] = e.NewTextValue;
            }
        }

        private void OnInstallmentPaymentsTwoTextChangedFourInstallmentsModel(object sender, TextChangedEventArgs e)
        {
            if (this.BindingContext?.InstallmentDetailsModel?.FourInstallmentsModel?.RemainingInstallmentPayments is not null)
            {
                this.BindingContext.InstallmentDetailsModel.FourInstallmentsModel.RemainingInstallmentPayments[1] = e.NewTextValue;
            }
        }

        private void OnInstallmentPaymentsThreeTextChangedFourInstallmentsModel(object sender, TextChangedEventArgs e)
        {
            // The four-installment handlers use indexes 0 to 2, so this list needs at least three
            // entries.
            if (this.BindingContext?.InstallmentDetailsModel?.FourInstallmentsModel?.RemainingInstallmentPayments is not null)
            {
                this.BindingContext.InstallmentDetailsModel.FourInstallmentsModel.RemainingInstallmentPayments[2] = e.NewTextValue;
            }
        }

        /// <summary>
        /// Writes to the same four-installment DownPayment field as the handler at the start of the
        /// PayIn4 group, whichever template raised the event.
        /// </summary>
        private void OnDownPaymentTextChangedPayInFourOrPayInThreeViewTemplateSelector(object sender, TextChangedEventArgs e)
        {
            if (this.BindingContext?.InstallmentDetailsModel?.FourInstallmentsModel is not null)
            {
                this.BindingContext.InstallmentDetailsModel.FourInstallmentsModel.DownPayment = e.NewTextValue;
            }
        }

        #endregion
    }
}
