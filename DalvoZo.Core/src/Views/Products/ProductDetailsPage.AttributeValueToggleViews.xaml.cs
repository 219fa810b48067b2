/*
 * Builds a tappable toggle for each value of a product attribute and places it in the page's
 * container for adjustment or non-adjustment attributes. Each toggle's tap handler is also added
 * to UnselectedAttributes and registered in the view model's TapCommands under the value's name.
 */
using DalvoZo.Core.ViewModels.Products;
using Xamarin.Forms.Xaml;
using DalvoZo.Core.Models.Products;
using System.Linq;
using Xamarin.Forms;
using System;

namespace DalvoZo.Core.Views.Products
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public sealed partial class ProductDetailsPage : BaseContentPage<ProductDetailsPageViewModel>
    {
        private void AddAttributeValueViews(ProductDetailsAttributeModel attribute)
        {
            // A null attribute gives an empty value array, so the loop never runs and the later
            // direct uses of attribute are only reached when it is non-null.
            var parentAttribute = attribute?.Name ?? string.Empty;
            var parentAttributeIsAdjustment = attribute?.IsAdjustment ?? false;
            var parentValues = attribute?.Values?.ToArray() ?? new ProductAttributeValueModel[] { };

            for (int j = 0; j < parentValues?.Length; j++)
            {
                var parentValue = parentValues[j]?.Name ?? string.Empty;
                var parentValueIsSelected = parentValues[j]?.IsPreSelected ?? false;

                // The local function captures this iteration's attribute and value names. For
                // non-adjustment attributes it calls UnselectAttribute before toggling the tapped
                // value.
                void onParentTapped(object sender, EventArgs e)
                {
                    if (!parentAttributeIsAdjustment) ViewModel.UnselectAttribute(parentAttribute);
                    ToggleAttributeValue(sender, parentAttribute, parentValue);
                }

                var parentValueLbl = new Label
                {
                    Text = parentValue,
                    Style = Resources["DefaultToggleBtnLblStyle"] as Style,
                };

                var parentValueFrame = new Frame
                {
                    Content = parentValueLbl,
                    Style = Resources["FrameToggleBtnStyle"] as Style,
                    GestureRecognizers =
                        {
                            new TapGestureRecognizer
                            {
                                NumberOfTapsRequired = 1,
                                Command = new Command(() => onParentTapped(null, new EventArgs()))
                            }
                        },
                    IsVisible = !ViewModel.HideUnselectedAttributeValues || attribute.IsChild || parentValueIsSelected || attribute.IsAdjustment
                };

                UnselectedAttributes.Add(parentValueFrame);

                // Stores the handler under the value's name.
                _viewModel.TapCommands.Add(parentValue, onParentTapped);


                var parentStack = new StackLayout
                {
                    Orientation = StackOrientation.Horizontal,
                    Margin = new Thickness(0, 3, 0, 0),
                    Spacing = 5,
                    Children =
                    {
                        parentValueFrame
                    }
                };

                var parentView = new ContentView
                {
                    Content = parentStack
                };

                // Adjustment and non-adjustment values go to separate containers.
                if (attribute.IsAdjustment)
                    attrIsAdjParentsContainer.Children.Add(parentView);
                else
                    attrIsNotAdjParentsContainer.Children.Add(parentView);
            }
        }
    }
}
