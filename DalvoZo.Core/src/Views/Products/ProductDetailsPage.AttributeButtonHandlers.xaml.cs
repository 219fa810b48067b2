/*
 * Adds a constructor that hands each new binding context's Model to the two accordion containers,
 * along with click handlers for the attribute buttons. Each of the four button handlers forwards
 * the button's ProductAttributeModel to the page view model's OnSelectAttribute. A tap opens the
 * delivery date and time popup. A code-built template renders one specification attribute with its
 * name, its raw value and a marker row shown only for white-label entries.
 */
using System;
using DalvoZo.Core.Models.Products;
using DalvoZo.Core.Models.ShoppingCart;
using DalvoZo.Core.ViewModels.Products;
using DalvoZo.Core.Views.ShoppingCart.Popups;
using Rg.Plugins.Popup.Extensions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DalvoZo.Core.Views.Products
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public sealed partial class ProductDetailsPage : BaseContentPage<ProductDetailsPageViewModel>
    {
        private object _selectedOption = null;

        public ProductDetailsPage()
        {
            InitializeComponent();
            // Subscribing in the constructor makes every later BindingContext change refresh the
            // accordion containers.
            this.BindingContextChanged += ProductDetailsPage_BindingContextChanged;
        }

        private void ProductDetailsPage_BindingContextChanged(object sender, EventArgs e)
        {
            ProductDetailsPage_BindingContextChanged();
        }

        /// <summary>
        /// Each container is checked for null, so a layout without it is skipped; both receive the
        /// page's Model as their binding context.
        /// </summary>
        private async void ProductDetailsPage_BindingContextChanged()
        {
            if (AccordionContainerDesktop != null)
            {
                AccordionContainerDesktop.BindingContext = this.Model;
            }

            if (AccordionContainerMobile != null)
            {
                AccordionContainerMobile.BindingContext = this.Model;
            }
        }

        /// <summary>
        /// The row stacks the name, the raw value, and a horizontal row whose marker and row
        /// visibility both follow IsWhiteLabel.
        /// </summary>
        private static DataTemplate CreateSpecificationAttributeTemplate()
        {
            return new DataTemplate(() =>
            {
                Label nameLabel = new Label();
                nameLabel.SetBinding(Label.TextProperty, nameof(SimpleProductSpecificationAttributeModel.Name));

                Label valueLabel = new Label();
                valueLabel.SetBinding(Label.TextProperty, nameof(SimpleProductSpecificationAttributeModel.ValueRaw));

                BoxView whiteLabelMarker = new BoxView();
                whiteLabelMarker.SetBinding(VisualElement.IsVisibleProperty, nameof(SimpleProductSpecificationAttributeModel.IsWhiteLabel));

                StackLayout whiteLabelRow = new StackLayout
                {
                    Orientation = StackOrientation.Horizontal,
                    Children = { whiteLabelMarker }
                };
                whiteLabelRow.SetBinding(VisualElement.IsVisibleProperty, nameof(SimpleProductSpecificationAttributeModel.IsWhiteLabel));

                return new StackLayout
                {
                    Children = { nameLabel, valueLabel, whiteLabelRow }
                };
            });
        }

        /// <summary>
        /// Runs only when the sender is a Button bound to a ProductAttributeModel. The page
        /// BindingContext is cast explicitly, so it must be a ProductDetailsPageViewModel or null,
        /// and null skips the call.
        /// </summary>
        private void ButtonCircle_Clicked(object sender, EventArgs e)
        {
            if(sender is Button && ((Button)sender).BindingContext != null)
            {
                if (((Button)sender).BindingContext is ProductAttributeModel)
                {
                    ProductAttributeModel productAttributeModel = (ProductAttributeModel)((Button)sender).BindingContext;
                    ProductDetailsPageViewModel productDetailsPageViewModel = (ProductDetailsPageViewModel)BindingContext;
                    if (productDetailsPageViewModel != null)
                    {
                        productDetailsPageViewModel.OnSelectAttribute(productAttributeModel);
                    }
                }
            }
        }

        /// <summary>
        /// Same path as the circle handler; only the button that raises it differs, as with the two
        /// skeleton handlers below.
        /// </summary>
        private void ButtonRectangle_Clicked(object sender, EventArgs e)
        {
            if (sender is Button && ((Button)sender).BindingContext != null)
            {
                if (((Button)sender).BindingContext is ProductAttributeModel)
                {
                    ProductAttributeModel productAttributeModel = (ProductAttributeModel)((Button)sender).BindingContext;
                    ProductDetailsPageViewModel productDetailsPageViewModel = (ProductDetailsPageViewModel)BindingContext;
                    if (productDetailsPageViewModel != null)
                    {
                        productDetailsPageViewModel.OnSelectAttribute(productAttributeModel);
                    }
                }
            }
        }

        private void ButtonCircleSkeleton_Clicked(object sender, EventArgs e)
        {
            if (sender is Button && ((Button)sender).BindingContext != null)
            {
                if (((Button)sender).BindingContext is ProductAttributeModel)
                {
                    ProductAttributeModel productAttributeModel = (ProductAttributeModel)((Button)sender).BindingContext;
                    ProductDetailsPageViewModel productDetailsPageViewModel = (ProductDetailsPageViewModel)BindingContext;
                    if (productDetailsPageViewModel != null)
                    {
                        productDetailsPageViewModel.OnSelectAttribute(productAttributeModel);
                    }
                }
            }
        }

        private void ButtonRectangleSkeleton_Clicked(object sender, EventArgs e)
        {
            if (sender is Button && ((Button)sender).BindingContext != null)
            {
                if (((Button)sender).BindingContext is ProductAttributeModel)
                {
                    ProductAttributeModel productAttributeModel = (ProductAttributeModel)((Button)sender).BindingContext;
                    ProductDetailsPageViewModel productDetailsPageViewModel = (ProductDetailsPageViewModel)BindingContext;
                    if (productDetailsPageViewModel != null)
                    {
                        productDetailsPageViewModel.OnSelectAttribute(productAttributeModel);
                    }
                }
            }
        }

        /// <summary>
        /// The popup opens only when the popup stack is empty, so repeated taps do not stack
        /// several date and time popups.
        /// </summary>
        private async void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            if(Navigation.PopupStack.Count == 0)
            {
                await Navigation.PushPopupAsync(new DeliveryDateTimePopup());
            }
        }
    }
}
