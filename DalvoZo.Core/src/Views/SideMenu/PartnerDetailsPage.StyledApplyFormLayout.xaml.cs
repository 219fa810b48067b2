/*
 * Builds the partner details page in code: a grid with a 50-unit navigation bar (back icon bound
 * to BackCommand, title bound to the partner name) above a scroll view holding an address card, an
 * HTML description card and an application form shown only while IsFormVisible is true.
 * InitializeComponent calls AddFormRow once per form field, and both read styles, colors and fonts
 * through FindResource, so the application resources must exist before the page is built.
 */
using DalvoZo.Core.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Rg.Plugins.Popup.Pages;
using DalvoZo.Core.Controls;
using DalvoZo.Core.Services;
using DalvoZo.Core.Views.Authentication;
using DalvoZo.Core.Views.SideMenu;
using System.ComponentModel;
using DalvoZo.Core.ViewModels.SideMenu;
using Xamarin.CommunityToolkit.Effects;

namespace DalvoZo.Core.Views.SideMenu
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public sealed partial class PartnerDetailsPage : BaseContentPage<PartnerDetailPageViewModel>
    {
        /// <summary>
        /// Builds the visual tree top-down and assigns it to Content last; the four form fields go
        /// into rows 0 to 3 of formGrid.
        /// </summary>
        private void InitializeComponent()
        {
            Style = FindResource<Style>("BaseContentPageStyle");

            PageGrid = new Grid
            {
                RowDefinitions =
                {
                    new RowDefinition { Height = new GridLength(50) },
                    new RowDefinition { Height = GridLength.Star }
                },
                RowSpacing = 0
            };

            NavigationBar = new Grid
            {
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = new GridLength(60) },
                    new ColumnDefinition { Width = GridLength.Star },
                    new ColumnDefinition { Width = new GridLength(60) }
                },
                Style = FindResource<Style>("ActionBarGridStyle")
            };

            var backLabel = new Label
            {
                Style = FindResource<Style>("ActionBarButtonLabelStyle"),
                Text = "\uF104"
            };
            backLabel.SetBinding(TouchEffect.CommandProperty, "BackCommand");
            NavigationBar.Children.Add(backLabel);

            var titleLabel = new Label
            {
                Style = FindResource<Style>("ActionBarLabelStyle")
            };
            Grid.SetColumn(titleLabel, 1);
            titleLabel.SetBinding(Label.TextProperty, "PartnerDetailsModel.Name");
            NavigationBar.Children.Add(titleLabel);

            PageGrid.Children.Add(NavigationBar);

            var scrollView = new ScrollView
            {
                Margin = new Thickness(0),
                Padding = new Thickness(10)
            };
            Grid.SetRow(scrollView, 1);

            var contentStack = new StackLayout();

            // Contact and address card
            var addressStack = new StackLayout
            {
                VerticalOptions = LayoutOptions.FillAndExpand
            };

            var emailLabel = new Label { TextColor = Color.White };
            emailLabel.SetBinding(Label.TextProperty, new Binding("PartnerDetailsModel.Address.Email", stringFormat: "Email: {0}"));
            addressStack.Children.Add(emailLabel);

            var phoneLabel = new Label { TextColor = Color.White };
            phoneLabel.SetBinding(Label.TextProperty, new Binding("PartnerDetailsModel.Address.PhoneNumber", stringFormat: "Telefon: {0}"));
            addressStack.Children.Add(phoneLabel);

            var streetLabel = new Label { TextColor = Color.White };
            var streetBinding = new MultiBinding { StringFormat = "{0} {1}" };
            streetBinding.Bindings.Add(new Binding("PartnerDetailsModel.Address.Address1"));
            streetBinding.Bindings.Add(new Binding("PartnerDetailsModel.Address.Address2", stringFormat: ", {0}") { TargetNullValue = "" });
            streetLabel.SetBinding(Label.TextProperty, streetBinding);
            addressStack.Children.Add(streetLabel);

            var cityLabel = new Label { TextColor = Color.White };
            var cityBinding = new MultiBinding { StringFormat = "{0} {1}" };
            cityBinding.Bindings.Add(new Binding("PartnerDetailsModel.Address.City"));
            cityBinding.Bindings.Add(new Binding("PartnerDetailsModel.Address.StateProvinceName", stringFormat: ", {0}") { TargetNullValue = "" });
            cityLabel.SetBinding(Label.TextProperty, cityBinding);
            addressStack.Children.Add(cityLabel);

            var countryLabel = new Label { TextColor = Color.White };
            countryLabel.SetBinding(Label.TextProperty, "PartnerDetailsModel.Address.CountryName");
            addressStack.Children.Add(countryLabel);

            var addressFrame = new Frame
            {
                BackgroundColor = FindResource<Color>("CarouselDarkGray"),
                CornerRadius = 10f,
                HasShadow = false,
                Content = addressStack
            };
            contentStack.Children.Add(addressFrame);

            // Description card
            var descriptionLabel = new Label
            {
                FontFamily = FindResource<string>("EuclidCircularRegular"),
                FontSize = 15,
                TextColor = Color.Black,
                TextType = TextType.Html
            };
            descriptionLabel.SetBinding(Label.TextProperty, "PartnerDetailsModel.Description");

            var descriptionFrame = new Frame
            {
                CornerRadius = 10f,
                HasShadow = false,
                Content = descriptionLabel
            };
            contentStack.Children.Add(descriptionFrame);

            // Application form
            var formGrid = new Grid
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Margin = new Thickness(10, 4, 10, 6),
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = GridLength.Auto },
                    new ColumnDefinition { Width = GridLength.Star }
                },
                RowDefinitions =
                {
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Auto }
                }
            };

            AddFormRow(formGrid, 0, "Prenume:", LayoutOptions.Center, "PartnerDetailsModel.Apply.FirstName", null);
            AddFormRow(formGrid, 1, "Nume:", LayoutOptions.CenterAndExpand, "PartnerDetailsModel.Apply.LastName", null);
            AddFormRow(formGrid, 2, "E-mail:", LayoutOptions.CenterAndExpand, "PartnerDetailsModel.Apply.Email", Keyboard.Email);
            AddFormRow(formGrid, 3, "Telefon:", LayoutOptions.CenterAndExpand, "PartnerDetailsModel.Apply.PhoneNumber", Keyboard.Telephone);

            var formStack = new StackLayout();
            formStack.Children.Add(formGrid);

            var applyLabel = new Label
            {
                Style = FindResource<Style>("PrimaryButtonLabelStyle"),
                Text = "Aplică"
            };

            var applyButton = new Frame
            {
                BackgroundColor = Color.Transparent,
                Padding = new Thickness(16, 10),
                Style = FindResource<Style>("ContainerFrameStyle"),
                Content = applyLabel
            };
            applyButton.SetBinding(TouchEffect.CommandProperty, "ApplyCommand");
            TouchEffect.SetNativeAnimation(applyButton, true);
            applyButton.SetDynamicResource(TouchEffect.NativeAnimationColorProperty, "TransparentWhiteColor");

            var applyButtonFrame = new Frame
            {
                Margin = new Thickness(0, 10, 0, 10),
                Style = FindResource<Style>("PrimaryButtonFrameStyle"),
                Content = applyButton
            };
            formStack.Children.Add(applyButtonFrame);

            var formFrame = new Frame
            {
                CornerRadius = 10f,
                HasShadow = false,
                Content = formStack
            };
            formFrame.SetBinding(IsVisibleProperty, "IsFormVisible");
            contentStack.Children.Add(formFrame);

            scrollView.Content = contentStack;
            PageGrid.Children.Add(scrollView);

            Content = PageGrid;
        }

        /// <summary>
        /// Adds one field to the given grid row: a caption in column 0 and, in column 1, a framed
        /// entry followed by a red asterisk.
        /// </summary>
        private static void AddFormRow(Grid grid, int row, string caption, LayoutOptions captionOptions, string path, Keyboard keyboard)
        {
            var captionLabel = new Label
            {
                HorizontalOptions = captionOptions,
                Style = FindResource<Style>("BaseLabelStyle"),
                Text = caption,
                TextColor = Color.Black,
                VerticalOptions = LayoutOptions.Center,
                VerticalTextAlignment = TextAlignment.Start
            };
            Grid.SetColumn(captionLabel, 0);
            Grid.SetRow(captionLabel, row);
            grid.Children.Add(captionLabel);

            var entryStack = new StackLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Orientation = StackOrientation.Horizontal
            };
            Grid.SetColumn(entryStack, 1);
            Grid.SetRow(entryStack, row);

            var entry = new BorderlessEntry
            {
                FontSize = 14,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Style = FindResource<Style>("BaseEntryStyle"),
                TextColor = Color.Black
            };
            // A null keyboard leaves the entry's default keyboard in place.
            if (keyboard != null)
            {
                entry.Keyboard = keyboard;
            }
            // TwoWay, so text the user types is written back to the property at path.
            entry.SetBinding(Entry.TextProperty, new Binding(path, BindingMode.TwoWay));

            var entryFrame = new Frame
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Style = FindResource<Style>("EntryContainerFrameStyle"),
                Content = entry
            };
            entryStack.Children.Add(entryFrame);

            var requiredLabel = new Label
            {
                FontSize = 14,
                HorizontalOptions = LayoutOptions.End,
                Text = "*"
            };
            // Dynamic resource, so the asterisk follows later changes to the "Red" resource.
            requiredLabel.SetDynamicResource(Label.TextColorProperty, "Red");
            entryStack.Children.Add(requiredLabel);

            grid.Children.Add(entryStack);
        }

        /// <summary>
        /// Returns default(T), such as null for a Style, when there is no current application, the
        /// key is absent or the value is not a T.
        /// </summary>
        private static T FindResource<T>(string key)
        {
            if (Application.Current != null
                && Application.Current.Resources.TryGetValue(key, out var value)
                && value is T typed)
            {
                return typed;
            }
            return default(T);
        }
    }
}
