/*
 * Builds the item view for a checkout select list: a centered 12-point label whose text comes from
 * each item's Text and whose color follows the Gray6 resource. The font is looked up in the
 * parentValues elements' resources first, then in the application's.
 */
using Xamarin.Forms;

using DalvoZo.Core.ViewModels.Checkout;

namespace DalvoZo.Core.Views.Checkout
{
    public sealed partial class CheckoutPage : BaseContentPage<CheckoutPageViewModel>
    {
        private sealed partial class ew
        {
            internal sealed partial class ex
            {
                internal object LoadDataTemplate()
                {
                    var label = new Label
                    {
                        FontFamily = (string)FindStaticResource("EuclidCircularMedium"),
                        FontSize = 12,
                        HorizontalOptions = LayoutOptions.Center
                    };
                    // The path is resolved against each item's BindingContext.
                    label.SetBinding(Label.TextProperty, "Text");
                    // A dynamic resource recolors the label if Gray6 is replaced at runtime.
                    label.SetDynamicResource(Label.TextColorProperty, "Gray6");
                    return label;
                }

                private object FindStaticResource(string key)
                {
                    // The first element in order holding the key wins. A null parentValues is
                    // searched as empty.
                    foreach (var value in parentValues ?? new object[0])
                    {
                        if (value is VisualElement element && element.Resources != null && element.Resources.TryGetValue(key, out var resource))
                            return resource;
                    }

                    var appResources = Application.Current?.Resources;
                    if (appResources != null && appResources.TryGetValue(key, out var appResource))
                        return appResource;

                    // The string cast turns this into a null FontFamily.
                    return null;
                }
            }
        }
    }
}
