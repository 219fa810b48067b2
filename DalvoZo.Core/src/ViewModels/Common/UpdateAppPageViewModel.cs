namespace DalvoZo.Core.ViewModels.Common
{
    using System.Threading.Tasks;
    using DalvoZo.Core.Views.Common;
    using Xamarin.CommunityToolkit.ObjectModel;
    using Xamarin.Essentials;
    using Xamarin.Forms;

    /// <inheritdoc />
    /// <summary>
    /// UpdateAppPage view model.
    /// </summary>
    public sealed class UpdateAppPageViewModel : BaseViewModel
    {
        #region Public Properties

        /// <summary>
        /// True, if is mandatory update. Otherwise, false.
        /// </summary>
        private bool isMandatoryUpdate;

        /// <summary>
        /// True, if is mandatory update. Otherwise, false.
        /// </summary>
        public bool IsMandatoryUpdate
        {
            get => isMandatoryUpdate;
            set
            {
                isMandatoryUpdate = value;
                OnPropertyChanged(nameof(IsMandatoryUpdate));
            }
        }

        #endregion

        #region Commands

        /// <summary>
        /// Update app command.
        /// </summary>
        public IAsyncCommand UpdateAppCommand => new AsyncCommand(UpdateAppPressedAsync);

        /// <summary>
        /// Continue command.
        /// </summary>
        public IAsyncCommand ContinueCommand => new AsyncCommand(ContinuePressedAsync);

        #endregion

        #region Constructor

        /// <summary>
        /// Constructor.
        /// </summary>
        public UpdateAppPageViewModel() : base(true)
        {
        }

        #endregion

        #region Command Methods

        /// <summary>
        /// When pressed => update app.
        /// </summary>
        private static async Task UpdateAppPressedAsync()
        {
            switch (Device.RuntimePlatform)
            {
                case Device.Android:
                    await Launcher.OpenAsync($"market://details?id={AppInfo.PackageName}");
                    break;
                case Device.iOS:
                    await Launcher.OpenAsync("https://apps.apple.com/ro/app/your-app/idYOUR_APP_ID?l=ro");
                    break;
            }
        }

        /// <summary>
        /// When pressed => continue.
        /// </summary>
        private static Task ContinuePressedAsync()
        {
            Application.Current.MainPage = new LoadingPage();

            App.ContinueWithoutUpdate = true;
            App.Instance.SendStart();

            return Task.CompletedTask;
        }

        #endregion
    }
}
