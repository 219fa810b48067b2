/*
 * Backs the confirmation screen shown after a recovery email is sent; its Continue command pops
 * this page.
 */
using System.Threading.Tasks;
using DalvoZo.Core.Views.Common;
using Xamarin.CommunityToolkit.ObjectModel;

namespace DalvoZo.Core.ViewModels.Account
{
    /// <summary>
    /// Represents the password recovery email sent page view model
    /// </summary>
    public sealed class PasswordRecoveryEmailSentPageViewModel : BaseViewModel
    {
        #region Constructors

        public PasswordRecoveryEmailSentPageViewModel()
            : base(true)
        { }

        #endregion

        #region Commands

        public IAsyncCommand ContinueCommand => new AsyncCommand(ContinuePressedAsync);

        #endregion

        #region Command functions

        /// <summary>
        /// The previous recovery page was removed when this page was pushed, so popping returns to
        /// the page below it.
        /// </summary>
        private static async Task ContinuePressedAsync()
        {
            await MainPagesContainerPage.PopAsync();
        }

        #endregion
    }
}
