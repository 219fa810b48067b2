/*
 * Builds in code the view for one customer address in a list: a rounded Frame holding a vertical
 * stack of labels bound to the item's properties. Taps and long presses on the stack go through
 * TouchEffect to commands on the page's view model and pass the address item itself. Every style,
 * converter and color is fetched by key through FindResource, which checks parentValues first and
 * then the application resources.
 */
using Xamarin.CommunityToolkit.Effects;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DalvoZo.Core.Views.Account
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public sealed partial class CustomerAddressesPage : BaseContentPage<ViewModels.Account.CustomerAddressesPageViewModel>
    {
        private sealed partial class AddressItemTemplate
        {
            internal object LoadDataTemplate()
            {
                var frame = new Frame
                {
                    CornerRadius = 10f,
                    Padding = new Thickness(16d, 10d)
                };
                // The IsSelected value goes through the AddressSelectedColor converter to set the
                // background. If the key is missing, FindResource returns null and the binding has
                // no converter.
                frame.SetBinding(VisualElement.BackgroundColorProperty, new Binding("IsSelected", converter: (IValueConverter)FindResource("AddressSelectedColor")));
                // The Style is assigned after CornerRadius and Padding. Values set directly on the
                // element override style setters, so those two properties keep the values given
                // here.
                frame.Style = (Style)FindResource("ContainerFrameStyle");

                var content = new StackLayout
                {
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    Spacing = 5d,
                    VerticalOptions = LayoutOptions.FillAndExpand
                };
                // The commands live on the page view model, not on the address item. This source
                // walks up to the nearest ancestor whose BindingContext is a
                // CustomerAddressesPageViewModel.
                var viewModelSource = new RelativeBindingSource(RelativeBindingSourceMode.FindAncestorBindingContext, typeof(ViewModels.Account.CustomerAddressesPageViewModel));
                content.SetBinding(TouchEffect.CommandProperty, new Binding("AddressCommand", source: viewModelSource));
                // "." passes the whole bound address as the parameter, so the handlers know which
                // entry was touched.
                content.SetBinding(TouchEffect.CommandParameterProperty, new Binding("."));
                content.SetBinding(TouchEffect.LongPressCommandProperty, new Binding("AddressLongPressedCommand", source: viewModelSource));

                var nameLabel = new Label
                {
                    FontSize = 14d,
                    HorizontalOptions = LayoutOptions.Center,
                    HorizontalTextAlignment = TextAlignment.Center,
                    Style = (Style)FindResource("TitleLabelStyle"),
                    TextTransform = TextTransform.Uppercase
                };
                nameLabel.SetBinding(Label.TextProperty, new Binding("FullName"));
                // A dynamic resource keeps the name color in step with PrimaryColor if that
                // resource changes later.
                nameLabel.SetDynamicResource(Label.TextColorProperty, "PrimaryColor");
                content.Children.Add(nameLabel);

                // For example, a VatNumber of "RO123" displays "Cod fiscal: RO123", and the label
                // is hidden when the value is null or empty. Email passes false, so its label
                // stays visible whatever its value.
                content.Children.Add(CreateDetailLabel("VatNumber", "Cod fiscal: {0}", true));
                content.Children.Add(CreateDetailLabel("RegistrationNumber", "Reg. Comerț: {0}", true));
                content.Children.Add(CreateDetailLabel("ContactPerson", "Persoana de contact: {0}", true));
                content.Children.Add(CreateDetailLabel("Email", "Email: {0}", false));
                content.Children.Add(CreateDetailLabel("PhoneNumber", "Telefon: {0}", true));
                content.Children.Add(CreateDetailLabel("FullAddress", null, true));
                content.Children.Add(CreateDetailLabel("Address2", null, true));

                var locality = new StackLayout
                {
                    HorizontalOptions = LayoutOptions.Center,
                    Orientation = StackOrientation.Horizontal
                };
                // These labels sit side by side in one row, with the commas coming from the
                // formats. A hidden part drops out of the row.
                locality.Children.Add(CreateDetailLabel("City", "{0},", true));
                locality.Children.Add(CreateDetailLabel("StateProvinceName", "{0},", true));
                locality.Children.Add(CreateDetailLabel("ZipPostalCode", null, true));
                content.Children.Add(locality);

                content.Children.Add(CreateDetailLabel("CountryName", null, true));

                frame.Content = content;
                return frame;
            }

            /// <summary>
            /// With hideWhenEmpty, IsVisible is bound to the same path through
            /// IsNotNullOrEmptyConverter. A null stringFormat shows the value unformatted.
            /// </summary>
            private Label CreateDetailLabel(string path, string stringFormat, bool hideWhenEmpty)
            {
                var label = new Label
                {
                    HorizontalOptions = LayoutOptions.Center,
                    HorizontalTextAlignment = TextAlignment.Center,
                    Style = (Style)FindResource("BaseLabelStyle"),
                    TextColor = Color.Black
                };
                if (hideWhenEmpty)
                {
                    label.SetBinding(VisualElement.IsVisibleProperty, new Binding(path, converter: (IValueConverter)FindResource("IsNotNullOrEmptyConverter")));
                }
                label.SetBinding(Label.TextProperty, new Binding(path, stringFormat: stringFormat));
                return label;
            }

            /// <summary>
            /// The first VisualElement in parentValues whose Resources contain the key wins. If
            /// none match, the application resources are checked, and null is returned when neither
            /// has the key.
            /// </summary>
            private object FindResource(string key)
            {
                foreach (var parent in parentValues)
                {
                    if (parent is VisualElement element && element.Resources != null && element.Resources.TryGetValue(key, out var value))
                    {
                        return value;
                    }
                }

                if (Application.Current != null && Application.Current.Resources.TryGetValue(key, out var applicationValue))
                {
                    return applicationValue;
                }

                return null;
            }
        }
    }
}
