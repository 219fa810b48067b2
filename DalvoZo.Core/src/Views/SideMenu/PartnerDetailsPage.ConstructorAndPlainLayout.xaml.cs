/*
 * Builds the partner details screen in code: a top bar with a back button and the partner name,
 * and a scrollable body with contact details, a description and an application form. Each control
 * is bound by property path, so values resolve against the page's BindingContext. The buttons are
 * bound to BackCommand and ApplyCommand, and IsFormVisible shows or hides the form. The
 * constructor builds the tree once and sets it as the page Content.
 */
using DalvoZo.Core.Main;
using DalvoZo.Core.Services.Partner;
using DalvoZo.Core.ViewModels.SideMenu;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DalvoZo.Core.Views.SideMenu
{
    public sealed partial class PartnerDetailsPage : BaseContentPage<PartnerDetailPageViewModel>
    {
        private Grid PageGrid;
        private Grid NavigationBar;

        /// <summary>
        /// The layout is built here and never rebuilt, so later changes reach the screen only
        /// through bindings.
        /// </summary>
        public PartnerDetailsPage()
        {
            BuildLayout();
        }

        private void BuildLayout()
        {
            var backButton = new Button
            {
                Text = "Back",
                HorizontalOptions = LayoutOptions.Start
            };
            backButton.SetBinding(Button.CommandProperty, nameof(PartnerDetailPageViewModel.BackCommand));

            var nameLabel = new Label
            {
                FontAttributes = FontAttributes.Bold,
                VerticalOptions = LayoutOptions.Center
            };
            // The dotted path is resolved step by step, so it is re-read when PartnerDetailsModel
            // is replaced on the view model.
            nameLabel.SetBinding(Label.TextProperty, "PartnerDetailsModel.Name");

            // The Auto column takes only the button's width, and the Star column gives the name
            // all remaining space.
            NavigationBar = new Grid
            {
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = GridLength.Auto },
                    new ColumnDefinition { Width = GridLength.Star }
                }
            };
            // Arguments are column, then row; the button goes in column 0 and the name in column 1
            // of the single row.
            NavigationBar.Children.Add(backButton, 0, 0);
            NavigationBar.Children.Add(nameLabel, 1, 0);

            var emailLabel = new Label();
            emailLabel.SetBinding(Label.TextProperty, "PartnerDetailsModel.Address.Email");

            var phoneLabel = new Label();
            phoneLabel.SetBinding(Label.TextProperty, "PartnerDetailsModel.Address.PhoneNumber");

            var countryLabel = new Label();
            countryLabel.SetBinding(Label.TextProperty, "PartnerDetailsModel.Address.CountryName");

            var descriptionLabel = new Label();
            descriptionLabel.SetBinding(Label.TextProperty, "PartnerDetailsModel.Description");

            var firstNameEntry = new Entry { Placeholder = "First name" };
            // Entry.Text binds two-way by default, so typed text is written back into
            // PartnerDetailsModel.Apply.
            firstNameEntry.SetBinding(Entry.TextProperty, "PartnerDetailsModel.Apply.FirstName");

            var lastNameEntry = new Entry { Placeholder = "Last name" };
            lastNameEntry.SetBinding(Entry.TextProperty, "PartnerDetailsModel.Apply.LastName");

            var applyEmailEntry = new Entry { Placeholder = "Email", Keyboard = Keyboard.Email };
            applyEmailEntry.SetBinding(Entry.TextProperty, "PartnerDetailsModel.Apply.Email");

            var applyPhoneEntry = new Entry { Placeholder = "Phone number", Keyboard = Keyboard.Telephone };
            applyPhoneEntry.SetBinding(Entry.TextProperty, "PartnerDetailsModel.Apply.PhoneNumber");

            var applyButton = new Button { Text = "Apply" };
            applyButton.SetBinding(Button.CommandProperty, nameof(PartnerDetailPageViewModel.ApplyCommand));

            var applyForm = new StackLayout
            {
                Children =
                {
                    firstNameEntry,
                    lastNameEntry,
                    applyEmailEntry,
                    applyPhoneEntry,
                    applyButton
                }
            };
            // The whole form, Apply button included, is hidden or shown as one block.
            applyForm.SetBinding(VisualElement.IsVisibleProperty, nameof(PartnerDetailPageViewModel.IsFormVisible));

            var details = new StackLayout
            {
                Children =
                {
                    emailLabel,
                    phoneLabel,
                    countryLabel,
                    descriptionLabel,
                    applyForm
                }
            };

            PageGrid = new Grid
            {
                RowDefinitions =
                {
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Star }
                }
            };
            PageGrid.Children.Add(NavigationBar, 0, 0);
            // The ScrollView sits in the Star row, so long content scrolls while the Auto-height
            // bar above it stays in view.
            PageGrid.Children.Add(new ScrollView { Content = details }, 0, 1);

            Content = PageGrid;
        }
    }
}
