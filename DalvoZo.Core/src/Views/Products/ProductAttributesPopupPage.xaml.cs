/*
 * Builds the product attributes popup from a product, its attribute list and the target cart type,
 * filling the bound view model before the XAML loads. Colors that are not given fall back to
 * application resources, and the cart type also sets IsAddToShoppingCart. Pressing back shows a
 * toast saying the product was not added. Radio button and checkbox changes are forwarded to the
 * view model's AttributeChanged.
 */
using DalvoZo.Core.ApiClient.Domain.Common;
using DalvoZo.Core.Models.Products;
using DalvoZo.Core.Services.DependencyServices;
using System.Collections.Generic;
using Xamarin.CommunityToolkit.UI.Views;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DalvoZo.Core.Views.Products
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public sealed partial class ProductAttributesPopupPage : BasePopupPage<ViewModels.Products.ProductAttributesPopupPageViewModel>
    {
        private readonly IToastNotificationService toastNotificationService;

        /// <summary>
        /// BindingContext must already hold a ProductAttributesPopupPageViewModel when this runs,
        /// since every assignment casts it, and productDetails must carry a price value. These
        /// values are set before InitializeComponent, so the XAML bindings see them when first
        /// applied. Example: with no colors given, MainColor and FontColor take the WhiteColor
        /// resource and SecondColor takes PrimaryColor.
        /// </summary>
        public ProductAttributesPopupPage(ProductDetailsModel productDetails, IList<ProductDetailsAttributeModel> productAttributes, ShoppingCartType shoppingCartType = ShoppingCartType.ShoppingCart,
            bool isPopupFromPopup = false, Xamarin.Forms.Color? mainColor = null, Xamarin.Forms.Color? secondColor = null, Xamarin.Forms.Color? fontColor = null)
        {
            ((ViewModels.Products.ProductAttributesPopupPageViewModel)BindingContext).ProductBasePrice = productDetails.ProductPrice.PriceValue.DecimalValue;
            ((ViewModels.Products.ProductAttributesPopupPageViewModel)BindingContext).MainColor = mainColor ?? (Xamarin.Forms.Color)Application.Current.Resources["WhiteColor"];
            ((ViewModels.Products.ProductAttributesPopupPageViewModel)BindingContext).SecondColor = secondColor ?? (Xamarin.Forms.Color)Application.Current.Resources["PrimaryColor"];
            ((ViewModels.Products.ProductAttributesPopupPageViewModel)BindingContext).FontColor = fontColor ?? (Xamarin.Forms.Color)Application.Current.Resources["WhiteColor"];
            ((ViewModels.Products.ProductAttributesPopupPageViewModel)BindingContext).ProductDetails = productDetails;
            ((ViewModels.Products.ProductAttributesPopupPageViewModel)BindingContext).ShoppingCartType = shoppingCartType;
            ((ViewModels.Products.ProductAttributesPopupPageViewModel)BindingContext).IsAddToShoppingCart = shoppingCartType == ShoppingCartType.ShoppingCart;
            ((ViewModels.Products.ProductAttributesPopupPageViewModel)BindingContext).IsPopupFromPopup = isPopupFromPopup;
            ((ViewModels.Products.ProductAttributesPopupPageViewModel)BindingContext).ProductAttributesTemp = productAttributes;
            InitializeComponent();
            // The toast service is resolved from the DependencyService once and reused for every
            // back press.
            this.toastNotificationService = DependencyService.Resolve<IToastNotificationService>();
            this.ShoppingCartType = shoppingCartType;
            // The top margin moves the popup grid below the status bar by App.StatusBarHeight.
            PopupGrid.Margin = new Thickness(0, App.StatusBarHeight, 0, 0);
        }

        private ShoppingCartType ShoppingCartType { get; set; }

        /// <summary>
        /// The toast names the shopping cart when ShoppingCartType is ShoppingCart and the wish
        /// list for any other type; default back handling still runs afterwards.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            this.toastNotificationService.ShortAlert($"Produsul nu a fost adăugat în {(ShoppingCartType == ShoppingCartType.ShoppingCart ? "coșul de cumpărături" : "lista de dorințe")}");
            return base.OnBackButtonPressed();
        }

        /// <summary>
        /// Only visible controls report a change, so a hidden radio button or checkbox changing
        /// state never reaches AttributeChanged. The control's BindingContext is passed as the
        /// changed item, together with the new checked state.
        /// </summary>
        private void OnCheckedChanged(object sender, CheckedChangedEventArgs eventArgs)
        {
            if (sender is RadioButton radioButton && radioButton.IsVisible)
            {
                ((ViewModels.Products.ProductAttributesPopupPageViewModel)BindingContext)
                    .AttributeChanged(radioButton.BindingContext, eventArgs.Value);
            }
            else if (sender is CheckBox checkBox && checkBox.IsVisible)
            {
                ((ViewModels.Products.ProductAttributesPopupPageViewModel)BindingContext)
                    .AttributeChanged(checkBox.BindingContext, eventArgs.Value);
            }
        }
    }
}
