/*
 * Shows the customer's saved payment cards and lets the user delete one or pull to refresh. Every
 * load goes through FetchCardsAsync, which replaces Cards with a new collection from the payment
 * service and, on success or failure, clears the shimmer and refresh flags. Initial load, refresh
 * and deletion all end in that method. Deletion keeps IsBusy set only around the delete call, then
 * reloads the list whatever the outcome.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using DalvoZo.Core.Helpers;
using DalvoZo.Core.Models.Customers;
using DalvoZo.Core.Services.Payment;
using Xamarin.CommunityToolkit.ObjectModel;

namespace DalvoZo.Core.ViewModels.Payment
{
    public sealed class CardsPageViewModel : BaseViewModel
    {
        private readonly IPaymentService paymentService;
        
        private ObservableRangeCollection<CardModel> cards;
        
        public CardsPageViewModel(IPaymentService paymentService) 
            : base(hasNoInternetContent: true)
        {
            this.paymentService = paymentService;
            Cards = new ObservableRangeCollection<CardModel>();
        }
        
        public ObservableRangeCollection<CardModel> Cards
        {
            get => cards;
            set
            {
                cards = value;
                OnPropertyChanged();
            }
        }
        
        public IAsyncCommand RefreshCommand
        {
            get => new AsyncCommand(RefreshPulledAsync);
        }
        
        public IAsyncCommand<CardModel> RemoveCardCommand
        {
            get => new AsyncCommand<CardModel>(RemoveCardPressedAsync);
        }
        
        public override async Task InitializeAsync()
        {
            // Base initialization and the card fetch run concurrently, and the method finishes
            // only when both have.
            await Task.WhenAll(new List<Task>{base.InitializeAsync(), FetchCardsAsync()});
        }
        private async Task RefreshPulledAsync()
        {
            // The shimmer is switched on here and switched off by FetchCardsAsync's finally block.
            IsVisibleShimmer = true;
            await FetchCardsAsync();
        }
        private async Task RemoveCardPressedAsync(CardModel card)
        {
            // A null parameter from the view is ignored, with no busy state and no reload.
            if (card is null)
                return;
            IsBusy = true;
            try
            {
                await paymentService.DeleteCardAsync(card.CardId);
                ToastNotificationService.ShortAlert("Cardul a fost șters cu succes");
            }
            catch (Exception ex)
            {
                if (ex is CustomException exception)
                    ToastNotificationService.LongAlert(exception.Message);
                else ToastNotificationService.ShortAlert(Defaults.GenericErrorMessage);
            }
            finally
            {
                IsBusy = false;
            }
            // Outside the try, so the list is fetched again even when deletion failed, after
            // IsBusy has already been cleared.
            await FetchCardsAsync();
        }
        
        private async Task FetchCardsAsync()
        {
            try
            {
                var cardsResult = await paymentService.GetCustomerCardsAsync();
                // Assigning a new collection goes through the Cards setter, which raises
                // PropertyChanged so the bound list picks up the new instance.
                Cards = new ObservableRangeCollection<CardModel>(cardsResult);
            }
            catch (Exception ex)
            {
                if (ex is CustomException exception)
                    ToastNotificationService.LongAlert(exception.Message);
                else ToastNotificationService.ShortAlert(Defaults.GenericErrorMessage);
            }
            finally
            {
                // Both flags are cleared in finally, so the loading indicators stop even when the
                // fetch threw.
                IsVisibleShimmer = false;
                IsRefreshing = false;
            }
        }
    }
}
