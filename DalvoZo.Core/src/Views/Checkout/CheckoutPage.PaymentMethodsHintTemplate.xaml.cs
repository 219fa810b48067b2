/*
 * Builds a centred hint label as a data template, with a new label created each time the template
 * is inflated; its style is looked up in the page's resources first, then the application's, and
 * its text colour tracks the "Gray10" resource.
 */
using DalvoZo.Core.Controls;
using DalvoZo.Core.Models.Checkout;
using DalvoZo.Core.Models.SpecificationAtributes;
using DalvoZo.Core.ViewModels.Checkout;
using DalvoZo.Core.Views.Base;
using Xamarin.CommunityToolkit.UI.Views;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DalvoZo.Core.Views.Checkout
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    [XamlFilePath("Views\\Checkout\\CheckoutPage.xaml")]
    public sealed partial class CheckoutPage : BaseContentPage<CheckoutPageViewModel>
    {
        private DataTemplate CreatePaymentMethodsHintTemplate()
        {
            // Passing the method as a factory gives every inflation its own Label.
            return new DataTemplate(CreatePaymentMethodsHintLabel);
        }

        private Label CreatePaymentMethodsHintLabel()
        {
            var label = new Label
            {
                HorizontalTextAlignment = TextAlignment.Center,
                Text = "Metodele de plată se vor afișa după selectarea adresei de expediere sau a punctului de ridicare"
            };

            // If neither dictionary holds the key, or its value isn't a Style, the label keeps its
            // default style.
            if (TryFindResource("BaseLabelStyle", out var style) && style is Style labelStyle)
            {
                label.Style = labelStyle;
            }

            // A dynamic resource updates the colour if the "Gray10" entry is replaced later.
            label.SetDynamicResource(Label.TextColorProperty, "Gray10");
            return label;
        }

        private bool TryFindResource(string key, out object value)
        {
            if (Resources != null && Resources.TryGetValue(key, out value))
            {
                return true;
            }

            // The out value must be assigned here, because the application lookup is skipped when
            // Application.Current or its Resources is null.
            value = null;
            var application = Application.Current;
            return application?.Resources != null && application.Resources.TryGetValue(key, out value);
        }
    }
}
