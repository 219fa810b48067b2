/*
 * Builds the view for one coupon entry in the cart: a two-column grid with a tappable remove icon
 * on the left and the coupon code on the right. The icon's tap runs RemoveCouponCommand on the
 * nearest ancestor whose binding context is a ShoppingCartPageViewModel, passing the coupon item
 * itself. Named styles are looked up through FindStaticResource, which searches parentValues in
 * order, then application resources, and throws if the key is found nowhere.
 */
using DalvoZo.Core.Base;
using DalvoZo.Core.Domain;
using DalvoZo.Core.Models.Discount;
using DalvoZo.Core.Models.Gifts;
using DalvoZo.Core.Models.Products;
using DalvoZo.Core.Models.ShoppingCart;
using DalvoZo.Core.ViewModels.Cart;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DalvoZo.Core.Views.Cart
{
    public sealed partial class ShoppingCartPage : BaseContentPage<ShoppingCartPageViewModel>
    {
        private sealed partial class fh
        {
            internal object LoadDataTemplate()
            {
                // The fixed 14-unit column fits the icon, and the star column gives all remaining
                // width to the code text.
                var couponGrid = new Grid
                {
                    ColumnDefinitions =
                    {
                        new ColumnDefinition { Width = new GridLength(14) },
                        new ColumnDefinition { Width = GridLength.Star }
                    },
                    ColumnSpacing = 12d
                };

                var removeLabel = new Label
                {
                    Style = (Style)FindStaticResource("BaseIconLabelStyle"),
                    Text = "\uF00D"
                };
                removeLabel.SetDynamicResource(Label.TextColorProperty, "ErrorColor");
                removeLabel.VerticalOptions = LayoutOptions.Center;

                var removeTap = new TapGestureRecognizer();
                // A relative source is needed because the item's own binding context is the
                // coupon, not the page view model that owns the command.
                removeTap.SetBinding(TapGestureRecognizer.CommandProperty,
                    new Binding("RemoveCouponCommand",
                        source: new RelativeBindingSource(RelativeBindingSourceMode.FindAncestorBindingContext, typeof(ShoppingCartPageViewModel))));
                // The path "." passes the whole bound item, so the command knows which coupon to
                // remove.
                removeTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
                removeLabel.GestureRecognizers.Add(removeTap);
                couponGrid.Children.Add(removeLabel);

                var couponLabel = new Label();
                Grid.SetColumn(couponLabel, 1);
                // This locally set size takes precedence over any FontSize setter in the style
                // applied on the next line.
                couponLabel.FontSize = 15d;
                couponLabel.Style = (Style)FindStaticResource("MediumLabelStyle");
                couponLabel.SetBinding(Label.TextProperty, nameof(DiscountInfoModel.CouponCode));
                couponLabel.SetDynamicResource(Label.TextColorProperty, "Green");
                couponGrid.Children.Add(couponLabel);

                return couponGrid;
            }

            private object FindStaticResource(string key)
            {
                // The first dictionary holding the key wins, so the order of parentValues decides
                // precedence.
                foreach (object parent in parentValues)
                {
                    // Parents that are neither visual elements nor the application have no
                    // resources and are skipped.
                    ResourceDictionary resources = (parent as VisualElement)?.Resources ?? (parent as Application)?.Resources;
                    if (resources != null && resources.TryGetValue(key, out object value))
                        return value;
                }

                if (Application.Current != null && Application.Current.Resources.TryGetValue(key, out object appValue))
                    return appValue;

                throw new KeyNotFoundException($"StaticResource not found for key {key}");
            }
        }
    }
}
