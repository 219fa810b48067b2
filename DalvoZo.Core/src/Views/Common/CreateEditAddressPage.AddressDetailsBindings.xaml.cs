/*
 * Connects the page's address-detail controls to its view model in code, with one region per
 * field. Each field follows the same pattern where it applies: enabled state, frame border color
 * and text come from the nested Address object, plus a text-changed command and visibility for the
 * required and invalid labels. Paths that begin with "Address." resolve on the Address property of
 * the binding context, while nameof paths resolve on the view model itself.
 * ApplyAddressDetailsBindings should run once per page instance, because each call adds new
 * behaviors to the entries.
 */
using DalvoZo.Core.ViewModels.Common;
using Xamarin.CommunityToolkit.Behaviors;
using Xamarin.Forms;

namespace DalvoZo.Core.Views.Common
{
    public sealed partial class CreateEditAddressPage : BaseContentPage<CreateEditAddressPageViewModel>
    {
        /// <summary>
        /// String paths such as "Address.BuildingRequired" are not checked at compile time, so
        /// renaming those properties silently breaks the binding, whereas a renamed nameof target
        /// fails to compile.
        /// </summary>
        private void ApplyAddressDetailsBindings()
        {
            #region Дом

            AddTextChangedCommand(BuildingEntry, nameof(CreateEditAddressPageViewModel.BuildingTextChangedCommand));
            BuildingRequiredLabel.SetBinding(VisualElement.IsVisibleProperty, "Address.BuildingRequired");
            BuildingInvalidLabel.SetBinding(VisualElement.IsVisibleProperty, nameof(CreateEditAddressPageViewModel.BuildingInvalid));

            #endregion

            #region Подъезд

            EntranceEntry.SetBinding(VisualElement.IsEnabledProperty, "Address.EntranceEnabled");
            // The border color is bound directly with no converter, so the view model must expose
            // a ready Color value.
            EntranceFrame.SetBinding(Frame.BorderColorProperty, "Address.EntranceBorderColor");
            EntranceEntry.SetBinding(Entry.TextProperty, "Address.Entrance");
            AddTextChangedCommand(EntranceEntry, nameof(CreateEditAddressPageViewModel.EntranceTextChangedCommand));
            EntranceRequiredLabel.SetBinding(VisualElement.IsVisibleProperty, "Address.EntranceRequired");
            EntranceInvalidLabel.SetBinding(VisualElement.IsVisibleProperty, nameof(CreateEditAddressPageViewModel.EntranceInvalid));

            #endregion

            #region Квартира

            ApartmentEntry.SetBinding(VisualElement.IsEnabledProperty, "Address.ApartmentEnabled");
            ApartmentFrame.SetBinding(Frame.BorderColorProperty, "Address.ApartmentBorderColor");
            ApartmentEntry.SetBinding(Entry.TextProperty, "Address.Apartment");
            AddTextChangedCommand(ApartmentEntry, nameof(CreateEditAddressPageViewModel.ApartmentTextChangedCommand));
            ApartmentRequiredLabel.SetBinding(VisualElement.IsVisibleProperty, "Address.ApartmentRequired");
            ApartmentInvalidLabel.SetBinding(VisualElement.IsVisibleProperty, nameof(CreateEditAddressPageViewModel.ApartmentInvalid));

            #endregion

            #region Телефон

            PhoneEntry.SetBinding(VisualElement.IsEnabledProperty, "Address.PhoneEnabled");
            // This border path uses the PhoneNumber spelling while the enabled and required paths
            // use Phone, so keep both spellings when renaming.
            PhoneFrame.SetBinding(Frame.BorderColorProperty, "Address.PhoneNumberBorderColor");
            PhoneEntry.SetBinding(Entry.TextProperty, "Address.PhoneNumber");
            AddTextChangedCommand(PhoneEntry, nameof(CreateEditAddressPageViewModel.PhoneNumberTextChangedCommand));
            PhoneRequiredLabel.SetBinding(VisualElement.IsVisibleProperty, "Address.PhoneRequired");
            PhoneInvalidLabel.SetBinding(VisualElement.IsVisibleProperty, nameof(CreateEditAddressPageViewModel.PhoneInvalid));

            #endregion

            #region Факс

            // Fax binds only enabled state, border and text, with no change command or
            // required/invalid labels wired for it.
            FaxEntry.SetBinding(VisualElement.IsEnabledProperty, "Address.FaxEnabled");
            FaxFrame.SetBinding(Frame.BorderColorProperty, "Address.FaxBorderColor");
            FaxEntry.SetBinding(Entry.TextProperty, "Address.FaxNumber");

            #endregion
        }

        /// <summary>
        /// Each call creates a new behavior, so calling it twice on the same entry would run the
        /// command twice per text change.
        /// </summary>
        private static void AddTextChangedCommand(Entry entry, string commandPath)
        {
            var behavior = new EventToCommandBehavior { EventName = nameof(Entry.TextChanged) };
            // The command is bound by path rather than by instance, so it is looked up on the
            // behavior's binding context and follows later context changes.
            behavior.SetBinding(EventToCommandBehavior.CommandProperty, commandPath);
            entry.Behaviors.Add(behavior);
        }
    }
}
