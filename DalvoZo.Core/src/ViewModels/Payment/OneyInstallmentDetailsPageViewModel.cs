/*
 * Loads installment plans for ProductPrice from the Oney API and turns them into display-ready
 * strings for the page. ProductPrice must be set before InitializeAsync runs, since it is the only
 * input to the request. On a non-OK status or a null body the page shows a generic toast and pops
 * itself instead of filling InstallmentDetailsModel. MoreDetailsCommand opens a topic page for the
 * regulations and passes it the access token read from secure storage.
 */
using System;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using DalvoZo.Core.ApiClient.Dtos.Oney;
using DalvoZo.Core.ApiClient.Services.Oney;
using DalvoZo.Core.Models.Common;
using DalvoZo.Core.Services.DependencyServices;
using DalvoZo.Core.Views.Common;
using Xamarin.CommunityToolkit.ObjectModel;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace DalvoZo.Core.ViewModels.Payment
{
    public sealed class OneyInstallmentDetailsPageViewModel : BaseViewModel
    {
        private readonly IOneyApiService oneyApiService;
        
        private ProductDetailsInstallmentModel installmentDetailsModel;
        
        public OneyInstallmentDetailsPageViewModel(IOneyApiService oneyApiService) 
            : base(hasNoInternetContent: true)
        {
            this.oneyApiService = oneyApiService;
        }
        
        /// <summary>
        /// Read once by InitializeAsync; changing it later does not reload the plans.
        /// </summary>
        public decimal ProductPrice { get; set; }
        public ProductDetailsInstallmentModel InstallmentDetailsModel
        {
            get => installmentDetailsModel;
            // Only InitializeAsync assigns the model; the setter raises PropertyChanged so the
            // bound view redraws with the plans.
            private set
            {
                installmentDetailsModel = value;
                OnPropertyChanged();
            }
        }

       
        public IAsyncCommand MoreDetailsCommand
        {
            get => new AsyncCommand(MoreDetailsPressedAsync);
        }
        
        public override async Task InitializeAsync()
        {
            await base.InitializeAsync();
            var (productInstallmentsStatus, productInstallments) = await oneyApiService.GetProductInstallmentsAsync(ProductPrice);
            if (productInstallmentsStatus!= HttpStatusCode.OK || productInstallments == null)
            {
                // The toast is shown before the pop, so the message is still visible after the
                // page closes.
                DependencyService.Resolve<IToastNotificationService>().ShortAlert(Defaults.GenericErrorMessage);
                await MainPagesContainerPage.PopAsync(animated: true);
                // On this path InstallmentDetailsModel stays null.
                return;
            }
            // Amounts become strings with the currency code appended, e.g. a DownPayment of 25.50
            // with CurrencyCode "EUR" gives "25.50 EUR". Each remaining payment is formatted the
            // same way, while InstallmentNumbers is copied unchanged. The four- and
            // three-installment plans are mapped identically.
            InstallmentDetailsModel = new ProductDetailsInstallmentModel()
            {
                CurrencyCode = productInstallments.CurrencyCode,
                LegalMentions = productInstallments.LegalMentions,
                FourInstallmentsModel = new ProductDetailsInstallmentDataModel()
                {
                    DownPayment = $"{productInstallments.FourInstallmentsModel.DownPayment} {productInstallments.CurrencyCode}",
                    TotalCost = $"{productInstallments.FourInstallmentsModel.TotalCost} {productInstallments.CurrencyCode}",
                    InstallmentNumbers = productInstallments.FourInstallmentsModel.InstallmentNumbers,
                    RemainingInstallmentPayments = productInstallments.FourInstallmentsModel.RemainingInstallmentPayments
                        .Select(remainingInstallmentPayment =>
                            $"{remainingInstallmentPayment} {productInstallments.CurrencyCode}").ToList()
                },
                ThreeInstallmentsModel = new ProductDetailsInstallmentDataModel()
                {
                    DownPayment = $"{productInstallments.ThreeInstallmentsModel.DownPayment} {productInstallments.CurrencyCode}",
                    TotalCost = $"{productInstallments.ThreeInstallmentsModel.TotalCost} {productInstallments.CurrencyCode}",
                    InstallmentNumbers = productInstallments.ThreeInstallmentsModel.InstallmentNumbers,
                    RemainingInstallmentPayments = productInstallments.ThreeInstallmentsModel.RemainingInstallmentPayments
                        .Select(remainingInstallmentPayment =>
                            $"{remainingInstallmentPayment} {productInstallments.CurrencyCode}").ToList()
                }
            };
        }
      
        private static async Task MoreDetailsPressedAsync()
        {
            // The stored token is read at press time, so the topic page gets whatever value is
            // stored at that moment.
            var accessToken = await SecureStorage.GetAsync(key: Defaults.TokenKey);
            await MainPagesContainerPage.PushAsync(new TopicPage(Defaults.OneyRegulationsTopicId, customerAccessToken:accessToken), animated: true);
        }
    }
}
