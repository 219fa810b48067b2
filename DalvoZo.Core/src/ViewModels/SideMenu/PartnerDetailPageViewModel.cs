/*
 * Shows one partner's details and submits an application form for it. PartnerId must be set before
 * InitializeAsync, which runs base initialization and FetchPartnerDetailsAsync together. The
 * mapped PartnerDetailsModel then holds the Apply object the form binds to. ApplyPressedAsync
 * checks the email, names and phone, sends the mapped application, and may change form visibility
 * from a HideForm flag in the response.
 */
using System.Collections.Generic;
using System.Net;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using DalvoZo.Core.ApiClient.Services.Partners;
using DalvoZo.Core.Models.Partner;
using Xamarin.CommunityToolkit.ObjectModel;

namespace DalvoZo.Core.ViewModels.SideMenu
{
    /// <inheritdoc />
    public sealed class PartnerDetailPageViewModel : BaseViewModel
    {
        #region Fields

        private readonly IPartnerApiService partnerApiService;
        private PartnerDetailsModel partnerDetailsModel;
        /// <summary>
        /// Set to true in the constructor; only a successful apply response can change it.
        /// </summary>
        private bool isFormVisible;

        #endregion
        #region Constructors

        /// <inheritdoc />
        public PartnerDetailPageViewModel(IPartnerApiService partnerApiService)
            : base(shimmerByDefault: true)
        {
            this.partnerApiService = partnerApiService;

            IsFormVisible = true;
        }

        #endregion

        #region Properties

        public int PartnerId { get; set; }

        public PartnerDetailsModel PartnerDetailsModel
        {
            get => partnerDetailsModel;
            private set
            {
                partnerDetailsModel = value;
                OnPropertyChanged(nameof(PartnerDetailsModel));
            }
        }

        public bool IsFormVisible
        {
            get => isFormVisible;
            set
            {
                isFormVisible = value;
                OnPropertyChanged(nameof(IsFormVisible));
            }
        }

        #endregion

        #region Commands
        public IAsyncCommand ApplyCommand => new AsyncCommand(ApplyPressedAsync);

        #endregion
        #region Overrides

        /// <inheritdoc />
        public override async Task InitializeAsync()
        {
            // Both tasks start before either is awaited, so the details fetch does not wait for
            // base initialization. An exception from either one surfaces from this await.
            await Task.WhenAll(new List<Task>
            {
                base.InitializeAsync(),
                FetchPartnerDetailsAsync(PartnerId)
            });
        }

        #endregion
        #region Utility methods

        private async Task ApplyPressedAsync()
        {
            // Without loaded details there is nothing to submit, for example after the details
            // fetch returned a non-OK status.
            if (PartnerDetailsModel?.Apply == null)
            {
                ToastNotificationService.ShortAlert("A intervenit o problema");
                return;
            }

            // ValidateEmail returns true for a rejected address, so true here stops the
            // submission.
            if (ValidateEmail(PartnerDetailsModel.Apply.Email))
            {
                ToastNotificationService.ShortAlert("E-mail invalid");
                return;
            }

            if (string.IsNullOrWhiteSpace(PartnerDetailsModel.Apply.FirstName))
            {
                ToastNotificationService.ShortAlert("Prenume invalid");
                return;
            }

            if (string.IsNullOrWhiteSpace(PartnerDetailsModel.Apply.LastName))
            {
                ToastNotificationService.ShortAlert("Nume invalid");
                return;
            }

            if (string.IsNullOrWhiteSpace(PartnerDetailsModel.Apply.PhoneNumber))
            {
                ToastNotificationService.ShortAlert("Telefon invalid");
                return;
            }

            (HttpStatusCode status, var partnerApplyResult) = await partnerApiService.ApplyAsync(
                App.Mapper.Map<ApiClient.Dtos.Partner.PartnerApplyModelDto>(PartnerDetailsModel.Apply));

            // An OK response still counts as failure when it carries no custom properties.
            if (status != HttpStatusCode.OK || partnerApplyResult == null || partnerApplyResult.CustomProperties.Count == 0)
            {
                ToastNotificationService.ShortAlert("A intervenit o problema");

                return;
            }

            // HideForm is read as a JSON boolean and inverted: true hides the form, false shows
            // it, and a missing key keeps the current value. GetBoolean throws if the element is
            // not a JSON true or false.
            IsFormVisible = partnerApplyResult.CustomProperties.ContainsKey("HideForm") ? !((System.Text.Json.JsonElement)partnerApplyResult.CustomProperties["HideForm"]).GetBoolean() : IsFormVisible;
            ToastNotificationService.ShortAlert("Cererea a fost inregistrata");
        }

        private async Task FetchPartnerDetailsAsync(int partnerId)
        {
            (HttpStatusCode status, var partnerModel) = await partnerApiService.GetPartnerDetailsAsync(partnerId);
            // On failure PartnerDetailsModel stays unset, so ApplyPressedAsync will show its
            // generic problem toast.
            if (status != HttpStatusCode.OK)
            {
                ToastNotificationService.LongAlert("Eroare la incarcarea detaliilor despre partener");
                return;
            }

            PartnerDetailsModel = App.Mapper.Map<PartnerDetailsModel>(partnerModel);
        }

        /// <summary>
        /// Returns true when the value should be rejected: empty or whitespace, not matching the
        /// pattern, or ending with a dot.
        /// </summary>
        private static bool ValidateEmail(string value)
        {
            if (string.IsNullOrWhiteSpace(value))
            {
                return true;
            }

            Regex emailRegex = new Regex(@"\A\w+([-+.']\w+)*@\w+([-.]\w+)*\.\w+([-.]\w+)*\z");
            return !emailRegex.IsMatch(value) || value.EndsWith(".");
        }

        #endregion
    }
}
