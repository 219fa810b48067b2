/*
 * Builds the checkout page's empty-state template: a centered label with a fixed message, styled
 * from resources.
 */
using DalvoZo.Core.Controls;
using DalvoZo.Core.Helpers;
using DalvoZo.Core.Models;
using DalvoZo.Core.Models.Checkout;
using DalvoZo.Core.ViewModels.Checkout;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xamarin.Forms.Maps;
using Xamarin.Forms.Xaml;
using Xamarin.Essentials;
using Xamarin.CommunityToolkit.Extensions;

namespace DalvoZo.Core.Views.Checkout
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public sealed partial class CheckoutPage : BaseContentPage<CheckoutPageViewModel>
    {
        /// <summary>
        /// Each read creates a new template, and each use runs the factory, so every empty view
        /// gets its own label.
        /// </summary>
        private DataTemplate NoPickupPointsTemplate => new DataTemplate(() =>
        {
            var label = new Label
            {
                HorizontalTextAlignment = TextAlignment.Center,
                Text = "Nu există puncte de ridicare"
            };

            // Page resources win over application ones; if neither holds the key, the label keeps
            // its default style.
            if (Resources != null && Resources.TryGetValue("BaseLabelStyle", out var pageStyle))
                label.Style = (Style)pageStyle;
            else if (Application.Current?.Resources != null && Application.Current.Resources.TryGetValue("BaseLabelStyle", out var appStyle))
                label.Style = (Style)appStyle;

            // As a local value this overrides any text color the style sets, and it follows later
            // changes to Gray10.
            label.SetDynamicResource(Label.TextColorProperty, "Gray10");

            return label;
        });
    }
}
