/*
 * Backs the server-error page, whose retry command restarts the app: it clears the error-page
 * flag, shows a loading page and calls SendStart to run startup again.
 */
using DalvoZo.Core.Domain;
using DalvoZo.Core.Views.Common;
using System.Threading.Tasks;
using Xamarin.CommunityToolkit.ObjectModel;
using Xamarin.Forms;

namespace DalvoZo.Core.ViewModels.Common
{
    public sealed class ServerErrorPageViewModel : BaseViewModel
    {
        public IAsyncCommand TryAgainCommand => new AsyncCommand(TryAgainPressedAsync);

        public ServerErrorPageViewModel()
            : base(true)
        {
        }

        #region Command methods

        private static Task TryAgainPressedAsync()
        {
            // Cleared before startup is run again, so the flag reads false while the restart
            // proceeds.
            App.IsServerErrorPageDisplayed = false;
            Application.Current.MainPage = new LoadingPage();
            App.Instance.SendStart();
            return Task.CompletedTask;
        }

        #endregion
    }
}
