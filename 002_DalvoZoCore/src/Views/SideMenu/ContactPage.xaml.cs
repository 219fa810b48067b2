using DalvoZo.Core.Controls;
using DalvoZo.Core.ViewModels.SideMenu;
using Xamarin.Forms;

namespace DalvoZo.Core.Views.SideMenu
{
    public sealed partial class ContactPage : BaseContentPage<ContactPageViewModel>
    {
        public ContactPage()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Busy indicator shares row 1 and, added last, draws over the form.
        /// </summary>
        private void InitializeComponent()
        {
            var backButton = CreateCommandButton(nameof(ContactPageViewModel.BackCommand));

            NavigationBar = new Grid();
            NavigationBar.Children.Add(backButton);

            Map = new Xamarin.Forms.Maps.Map();

            var content = new StackLayout();
            content.Children.Add(Map);

            content.Children.Add(CreateCommandButton(nameof(ContactPageViewModel.LocationCommand)));
            content.Children.Add(CreateCommandButton(nameof(ContactPageViewModel.LocationCommand)));
            content.Children.Add(CreateCommandButton(nameof(ContactPageViewModel.LocationCommand)));

            content.Children.Add(CreateCommandButton(nameof(ContactPageViewModel.CallSupportCommand)));
            content.Children.Add(CreateCommandButton(nameof(ContactPageViewModel.CallSupportCommand)));
            content.Children.Add(CreateCommandButton(nameof(ContactPageViewModel.CallSupportCommand)));
            content.Children.Add(CreateCommandButton(nameof(ContactPageViewModel.CallSupportCommand)));

            content.Children.Add(CreateCommandButton(nameof(ContactPageViewModel.SendSupportEmailCommand)));

            var nameEntry = new Entry();
            nameEntry.SetBinding(Entry.TextProperty, nameof(ContactPageViewModel.Name), BindingMode.TwoWay);
            content.Children.Add(nameEntry);

            EmailEntry = new BorderlessEntry();
            EmailEntry.SetBinding(Entry.TextProperty, nameof(ContactPageViewModel.Email), BindingMode.TwoWay);
            content.Children.Add(EmailEntry);

            var bodyEditor = new Editor();
            bodyEditor.SetBinding(Editor.TextProperty, nameof(ContactPageViewModel.Body), BindingMode.TwoWay);
            content.Children.Add(bodyEditor);

            ValidationLabel = new Label();
            content.Children.Add(ValidationLabel);

            content.Children.Add(CreateCommandButton(nameof(ContactPageViewModel.SubmitCommand)));

            var busyIndicator = new ActivityIndicator();
            busyIndicator.SetBinding(ActivityIndicator.IsRunningProperty, nameof(ContactPageViewModel.IsBusy));
            busyIndicator.SetBinding(VisualElement.IsVisibleProperty, nameof(ContactPageViewModel.IsBusy));

            PageGrid = new Grid
            {
                RowDefinitions =
                {
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Star }
                }
            };
            PageGrid.Children.Add(NavigationBar, 0, 0);
            PageGrid.Children.Add(new ScrollView { Content = content }, 0, 1);
            PageGrid.Children.Add(busyIndicator, 0, 1);

            Content = PageGrid;
        }

        private static Button CreateCommandButton(string commandPath)
        {
            var button = new Button();
            // Path resolves against the inherited BindingContext; a wrong name leaves the button
            // without a command.
            button.SetBinding(Button.CommandProperty, commandPath);
            return button;
        }
    }
}
