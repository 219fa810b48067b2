/*
 * Builds the address form in code after the XAML has loaded. It adds a header row with back, title
 * and delete, a physical/juridical person toggle, and name and company fields. Every control binds
 * to the page's view model or to its Address, so the view model drives selection highlighting,
 * border colours and validation messages. User actions go back to it as commands.
 */
using DalvoZo.Core.ViewModels.Common;
using DalvoZo.Core.Views.Base;
using Xamarin.CommunityToolkit.Behaviors;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DalvoZo.Core.Views.Common
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public sealed partial class CreateEditAddressPage : BaseContentPage<CreateEditAddressPageViewModel>
    {
        public CreateEditAddressPage()
        {
            InitializeComponent();

            // NavigationBar is filled by column: back in 0, title in 1 and delete in 2. Delete is
            // shown only while ShowDeleteButton is true.
            var backButton = new Button { Text = "Back" };
            backButton.SetBinding(Button.CommandProperty, nameof(CreateEditAddressPageViewModel.BackCommand));
            NavigationBar.Children.Add(backButton, 0, 0);

            var headerLabel = new Label();
            headerLabel.SetBinding(Label.TextProperty, nameof(CreateEditAddressPageViewModel.Title));
            NavigationBar.Children.Add(headerLabel, 1, 0);

            var deleteButton = new Button { Text = "Delete" };
            deleteButton.SetBinding(Button.CommandProperty, nameof(CreateEditAddressPageViewModel.DeleteCommand));
            deleteButton.SetBinding(VisualElement.IsVisibleProperty, nameof(CreateEditAddressPageViewModel.ShowDeleteButton));
            NavigationBar.Children.Add(deleteButton, 2, 0);

            var physicalPersonLabel = new Label { Text = "Physical person" };
            // The physical-person controls pass false, so they are highlighted while
            // Address.IsCompany is false. The juridical ones below pass true and light up in the
            // opposite case.
            physicalPersonLabel.Triggers.Add(CreateSelectionTrigger(typeof(Label), false, Label.TextColorProperty, Color.White));

            var physicalPersonFrame = new Frame { Content = physicalPersonLabel };
            physicalPersonFrame.Triggers.Add(CreateSelectionTrigger(typeof(Frame), false, VisualElement.BackgroundColorProperty, Color.Accent));

            // The tap only fires the command. The highlight switches when the view model changes
            // Address.IsCompany.
            var physicalPersonTap = new TapGestureRecognizer();
            physicalPersonTap.SetBinding(TapGestureRecognizer.CommandProperty, nameof(CreateEditAddressPageViewModel.PhysicalPersonCommand));
            physicalPersonFrame.GestureRecognizers.Add(physicalPersonTap);

            var juridicalPersonLabel = new Label { Text = "Juridical person" };
            juridicalPersonLabel.Triggers.Add(CreateSelectionTrigger(typeof(Label), true, Label.TextColorProperty, Color.White));

            var juridicalPersonFrame = new Frame { Content = juridicalPersonLabel };
            juridicalPersonFrame.Triggers.Add(CreateSelectionTrigger(typeof(Frame), true, VisualElement.BackgroundColorProperty, Color.Accent));

            var juridicalPersonTap = new TapGestureRecognizer();
            juridicalPersonTap.SetBinding(TapGestureRecognizer.CommandProperty, nameof(CreateEditAddressPageViewModel.JuridicalPersonCommand));
            juridicalPersonFrame.GestureRecognizers.Add(juridicalPersonTap);

            var personTypeLayout = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Children = { physicalPersonFrame, juridicalPersonFrame }
            };

            var formFirstName = new Entry { Placeholder = "First name" };
            formFirstName.SetBinding(Entry.TextProperty, "Address.FirstName");

            // Each text change is forwarded to FirstNameTextChangedCommand, while the Entry's
            // two-way Text binding writes the typed value into Address.FirstName. The last-name
            // field below follows the same pattern.
            var firstNameTextChanged = new EventToCommandBehavior { EventName = nameof(Entry.TextChanged) };
            firstNameTextChanged.SetBinding(EventToCommandBehavior.CommandProperty, nameof(CreateEditAddressPageViewModel.FirstNameTextChangedCommand));
            formFirstName.Behaviors.Add(firstNameTextChanged);

            var firstNameFrame = new Frame { Content = formFirstName };
            // The frame background shows the colour Address supplies for this field's state, and
            // the label under it appears while FirstNameInvalid is true.
            firstNameFrame.SetBinding(VisualElement.BackgroundColorProperty, "Address.FirstNameBorderColor");

            var firstNameValidationLabel = new Label { Text = "Invalid first name" };
            firstNameValidationLabel.SetBinding(VisualElement.IsVisibleProperty, nameof(CreateEditAddressPageViewModel.FirstNameInvalid));

            var formLastName = new Entry { Placeholder = "Last name" };
            formLastName.SetBinding(Entry.TextProperty, "Address.LastName");

            var lastNameTextChanged = new EventToCommandBehavior { EventName = nameof(Entry.TextChanged) };
            lastNameTextChanged.SetBinding(EventToCommandBehavior.CommandProperty, nameof(CreateEditAddressPageViewModel.LastNameTextChangedCommand));
            formLastName.Behaviors.Add(lastNameTextChanged);

            var lastNameFrame = new Frame { Content = formLastName };
            lastNameFrame.SetBinding(VisualElement.BackgroundColorProperty, "Address.LastNameBorderColor");

            var lastNameValidationLabel = new Label { Text = "Invalid last name" };
            lastNameValidationLabel.SetBinding(VisualElement.IsVisibleProperty, nameof(CreateEditAddressPageViewModel.LastNameInvalid));

            var formCompanyName = new Entry { Placeholder = "Company name" };
            formCompanyName.SetBinding(Entry.TextProperty, "Address.Company");
            // The company field appears only when Address.IsCompany is true, and it accepts input
            // only while Address.CompanyEnabled is true.
            formCompanyName.SetBinding(VisualElement.IsEnabledProperty, "Address.CompanyEnabled");

            var companyNameFrame = new Frame { Content = formCompanyName };
            companyNameFrame.SetBinding(VisualElement.IsVisibleProperty, "Address.IsCompany");
            companyNameFrame.SetBinding(VisualElement.BackgroundColorProperty, "Address.CompanyBorderColor");

            // All rows go into one vertical stack that is added to PageGrid without a row or
            // column, so it sits in cell 0,0.
            PageGrid.Children.Add(new StackLayout
            {
                Children =
                {
                    personTypeLayout,
                    firstNameFrame,
                    firstNameValidationLabel,
                    lastNameFrame,
                    lastNameValidationLabel,
                    companyNameFrame
                }
            });
        }

        /// <summary>
        /// Builds a trigger that applies one setter while Address.IsCompany equals isCompany and
        /// undoes it otherwise. For example, with IsCompany true the juridical frame gets the
        /// accent background and its label turns white, while the physical ones fall back to their
        /// own values. targetType has to match the element the trigger is attached to.
        /// </summary>
        private static DataTrigger CreateSelectionTrigger(System.Type targetType, bool isCompany, BindableProperty property, Color value)
        {
            return new DataTrigger(targetType)
            {
                Binding = new Binding("Address.IsCompany"),
                Value = isCompany,
                Setters = { new Setter { Property = property, Value = value } }
            };
        }
    }
}
