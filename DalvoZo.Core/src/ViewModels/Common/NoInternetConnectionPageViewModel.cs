/*
 * Backs the no-internet page with a single retry command that calls the app's connectivity check;
 * each read of TryAgainCommand creates a new AsyncCommand around the static handler.
 */
using System.Threading.Tasks;
using Xamarin.CommunityToolkit.ObjectModel;

namespace DalvoZo.Core.ViewModels.Common
{
    public sealed class NoInternetConnectionPageViewModel : BaseViewModel
    {
        #region Constructor

        public NoInternetConnectionPageViewModel() : base(true)
        {

        }

        #endregion

        #region Properties

        public IAsyncCommand TryAgainCommand => new AsyncCommand(TryAgainPressedAsync);

        #endregion

        #region Methods

        private static async Task TryAgainPressedAsync()
        {
            await App.CheckInternetConnectivityAsync();
        }

        #endregion
    }
}
