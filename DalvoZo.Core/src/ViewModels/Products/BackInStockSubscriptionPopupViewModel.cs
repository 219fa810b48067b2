/*
 * Backs a popup whose apply command dismisses the page passed in as the command parameter, handing
 * "ButtonPressed" to Dismiss as the popup result.
 */
using DalvoZo.Core.Views.Products;
using Xamarin.CommunityToolkit.ObjectModel;

namespace DalvoZo.Core.ViewModels.Products
{
    public sealed class BackInStockSubscriptionPopupViewModel : BaseViewModel
    {
        #region Public Properties

        public IAsyncCommand<BackInStockSubscriptionPopupPage> ApplyCommand => new AsyncCommand<BackInStockSubscriptionPopupPage>(ApplyPressedAsync);

        #endregion

        #region Commands Methods

        private static System.Threading.Tasks.Task ApplyPressedAsync(BackInStockSubscriptionPopupPage backInStockSubscriptionPopupPage)
        {
            // A null parameter makes the command do nothing.
            backInStockSubscriptionPopupPage?.Dismiss("ButtonPressed");
            return System.Threading.Tasks.Task.CompletedTask;
        }

        #endregion

        #region Constructors

        public BackInStockSubscriptionPopupViewModel() : base(true) { }

        #endregion
    }
}
