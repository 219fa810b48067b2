/*
 * Backs the contact page: opens maps, the phone dialer and the mail client for store and support
 * contacts, and submits the contact form. Name, Email and Body are bound form fields that
 * SubmitPressedAsync reads. It validates them and sends them through the common API service. On
 * success it records a contact event with the conversions tracking service and pops the page.
 * Errors reach the user only as toast messages, and IsBusy is set for the whole submission.
 */
using DalvoZo.Core.ApiClient.Domain.Tracking;
using System;
using System.Threading.Tasks;
using DalvoZo.Core.ApiClient.Dtos.Common;
using DalvoZo.Core.ApiClient.Services.Common;
using DalvoZo.Core.Helpers;
using DalvoZo.Core.Services.Tracking;
using DalvoZo.Core.Views.Common;
using Xamarin.CommunityToolkit.ObjectModel;
using Xamarin.Essentials;
using Xamarin.Forms.Maps;

namespace DalvoZo.Core.ViewModels.SideMenu
{
    /// <inheritdoc />
    public sealed class ContactPageViewModel : BaseViewModel
    {
        #region Fields

        private readonly ICommonApiService commonApiService;
        private readonly IFacebookConversionsService facebookConversionsService;

        /// <summary>
        /// Backing values for the form fields bound from the view; each setter raises a change
        /// notification.
        /// </summary>
        private string name;
        private string email;
        private string body;

        #endregion

        #region Constructors

        /// <inheritdoc />
        public ContactPageViewModel(ICommonApiService commonApiService, IFacebookConversionsService facebookConversionsService)
            : base(shimmerByDefault: true)
        {
            this.commonApiService = commonApiService;
            this.facebookConversionsService = facebookConversionsService;
        }

        #endregion

        #region Properties

        public string Email
        {
            get => email;
            set
            {
                email = value;
                OnPropertyChanged(nameof(Email));
            }
        }

        public string Name
        {
            get => name;
            set
            {
                name = value;
                OnPropertyChanged(nameof(Name));
            }
        }

        public string Body
        {
            get => body;
            set
            {
                body = value;
                OnPropertyChanged(nameof(Body));
            }
        }

        #endregion

        #region Commands

        /// <summary>
        /// The position is nullable, so a command fired without a parameter is ignored instead of
        /// failing.
        /// </summary>
        public IAsyncCommand<Position?> LocationCommand => new AsyncCommand<Position?>(LocationPressedAsync);

        public IAsyncCommand<string> CallSupportCommand => new AsyncCommand<string>(CallSupportPressedAsync);

        public IAsyncCommand SendSupportEmailCommand => new AsyncCommand(SendSupportEmailPressedAsync);

        public IAsyncCommand SubmitCommand => new AsyncCommand(SubmitPressedAsync);

        #endregion

        #region Utility methods

        private async Task LocationPressedAsync(Position? position)
        {
            if (!position.HasValue)
            {
                return;
            }

            try
            {
                Location location = new Location(position.Value.Latitude, position.Value.Longitude);
                // The label suffix comes from comparing the position with two default store
                // locations. Any other position falls back to the third store name.
                MapLaunchOptions options = new MapLaunchOptions
                {
                    Name = $"TeldeRio - {(position == Defaults.BucureștiStoreLocation ? "București" : position == Defaults.ClujStoreLocation ? "Cluj-Napoca" : "Timișoara")}"
                };

                // If the maps app cannot be opened, the generic error toast is shown instead of
                // throwing.
                await Xamarin.Essentials.Map.OpenAsync(location, options);
            }
            catch
            {
                ToastNotificationService.ShortAlert(Defaults.GenericErrorMessage);
            }
        }

        /// <summary>
        /// Blank numbers are ignored; any other number is put into a tel: URI for the dialer.
        /// </summary>
        private static async Task CallSupportPressedAsync(string phoneNumber)
        {
            if (string.IsNullOrWhiteSpace(phoneNumber))
            {
                return;
            }

            await Launcher.OpenAsync(new Uri($"tel:{phoneNumber}"));
        }

        /// <summary>
        /// Opens the mail client addressed to the consultant address from Defaults, with no subject
        /// or body.
        /// </summary>
        private static async Task SendSupportEmailPressedAsync()
        {
            await Launcher.OpenAsync(new Uri($"mailto:{Defaults.ConsultantEmail}"));
        }

        private async Task SubmitPressedAsync()
        {
            // IsBusy is cleared in finally, so every path resets it, including a validation
            // failure.
            IsBusy = true;

            try
            {
                // IsInvalidEmail comes from the base view model. Any failed check throws
                // CustomException, whose message the catch shows as a long toast.
                if (IsInvalidEmail ||
                    string.IsNullOrWhiteSpace(Name) ||
                    string.IsNullOrWhiteSpace(Email) ||
                    string.IsNullOrWhiteSpace(Body))
                {
                    throw new CustomException("Unele câmpuri sunt necompletate sau nu conțin date valide");
                }

                var contactUs = new ContactUsModelDto
                {
                    FullName = Name,
                    Email = Email,
                    Enquiry = Body
                };

                (_, ContactUsResultModelDto result) = await commonApiService.ContactUsSendAsync(contactUs);
                // The HTTP status is discarded; only the result's SuccessfullySent flag decides
                // the outcome.
                if (result.SuccessfullySent)
                {
                    // Tracking runs before the toast and navigation. If it throws, control lands
                    // in the generic error branch and the page stays open.
                    await facebookConversionsService.TrackEventAsync(ApiConversionsEventType.Contact);

                    ToastNotificationService.ShortAlert("Mesajul dumneavoastră a fost trimis.");
                    await MainPagesContainerPage.PopAsync();
                }
                else
                {
                    ToastNotificationService.ShortAlert("Mesajul dumneavoastră nu a fost trimis.");
                }
            }
            catch (Exception ex)
            {
                // A CustomException carries text meant for the user; every other exception shows
                // the generic message.
                switch (ex)
                {
                    case CustomException ce:
                        ToastNotificationService.LongAlert(ce.Message);
                        break;
                    default:
                        ToastNotificationService.ShortAlert(Defaults.GenericErrorMessage);
                        break;
                }
            }
            finally
            {
                IsBusy = false;
            }
        }
        #endregion
    }
}
