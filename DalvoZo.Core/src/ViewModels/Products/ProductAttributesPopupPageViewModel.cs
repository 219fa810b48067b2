/*
 * Backs a popup where the user picks product attribute values before adding a product to the
 * shopping cart or wishlist. The caller fills ProductAttributesTemp, ProductDetails,
 * ProductBasePrice and ShoppingCartType, then InitializeAsync copies the attributes into new
 * bindable models and loads the stored currency settings. AttributeChanged marks a value as chosen
 * through its CustomerEntersQty flag and recomputes the displayed price. AddToCartCommand collects
 * the marked values per attribute, enforces required attributes, posts them through the
 * shopping-cart API service, closes the popup, tracks the conversion and shows a confirmation.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Autofac;
using DalvoZo.Core.ApiClient;
using DalvoZo.Core.ApiClient.Domain.Common;
using DalvoZo.Core.ApiClient.Domain.Tracking;
using DalvoZo.Core.ApiClient.Services.ShoppingCart;
using DalvoZo.Core.Domain;
using DalvoZo.Core.Helpers;
using DalvoZo.Core.Models.Products;
using DalvoZo.Core.Services.Tracking;
using DalvoZo.Core.Views.Common;
using DalvoZo.Core.Views.Products;
using Rg.Plugins.Popup.Services;
using Xamarin.CommunityToolkit.ObjectModel;
using Xamarin.Essentials;
using Xamarin.Forms;
using Color = Xamarin.Forms.Color;

namespace DalvoZo.Core.ViewModels.Products
{
    public sealed partial class ProductAttributesPopupPageViewModel : BaseViewModel
    {
        private readonly IFacebookConversionsService facebookConversionsService;
        private readonly IShoppingCartApiService shoppingCartApiService;

        private bool isAddToShoppingCart;
        private ObservableRangeCollection<ProductDetailsAttributeModel> productAttributes;
        private string currency;
        private CurrencyPosition currencyPosition;
        private Color mainColor, secondColor, fontColor;

        /// <summary>
        /// Source attributes that InitializeAsync copies, so they must be set before it runs; later
        /// changes here do not reach ProductAttributes.
        /// </summary>
        public IList<ProductDetailsAttributeModel> ProductAttributesTemp { get; set; } = new List<ProductDetailsAttributeModel>();

        public ProductAttributesPopupPageViewModel(IFacebookConversionsService facebookConversionsService, IShoppingCartApiService shoppingCartApiService) : base(true)
        {
            this.facebookConversionsService = facebookConversionsService;
            this.shoppingCartApiService = shoppingCartApiService;
        }

        /// <summary>
        /// Running price that AttributeChanged raises or lowers by each toggled value's adjustment;
        /// the caller must set the starting price.
        /// </summary>
        public decimal ProductBasePrice { get; set; }

        /// <summary>
        /// Must be set before AddToCartCommand or AttributeChanged runs; AttributeChanged
        /// overwrites its ProductPrice text and value.
        /// </summary>
        public ProductDetailsModel ProductDetails { get; set; }

        public ShoppingCartType ShoppingCartType { get; set; }

        /// <summary>
        /// When true, the "product added" popup is not pushed after a successful add.
        /// </summary>
        public bool IsPopupFromPopup { get; set; }

        public string Currency
        {
            get => currency;
            set
            {
                currency = value;
                OnPropertyChanged(nameof(Currency));
            }
        }

        public CurrencyPosition CurrencyPosition
        {
            get => currencyPosition;
            set
            {
                currencyPosition = value;
                OnPropertyChanged(nameof(CurrencyPosition));
            }
        }

        public ObservableRangeCollection<ProductDetailsAttributeModel> ProductAttributes
        {
            get => productAttributes;
            set
            {
                productAttributes = value;
                OnPropertyChanged(nameof(ProductAttributes));
            }
        }

        public Color MainColor
        {
            get => mainColor;
            set
            {
                mainColor = value;
                OnPropertyChanged(nameof(MainColor));
            }
        }

        public Color SecondColor
        {
            get => secondColor;
            set
            {
                secondColor = value;
                OnPropertyChanged(nameof(SecondColor));
            }
        }

        public Color FontColor
        {
            get => fontColor;
            set
            {
                fontColor = value;
                OnPropertyChanged(nameof(FontColor));
            }
        }

        public bool IsAddToShoppingCart
        {
            get => isAddToShoppingCart;
            set
            {
                // Skips the change notification when the value is unchanged, unlike the other
                // setters here.
                if (isAddToShoppingCart == value)
                {
                    return;
                }

                isAddToShoppingCart = value;
                OnPropertyChanged(nameof(IsAddToShoppingCart));
            }
        }

        /// <summary>
        /// Each read of the property builds a new AsyncCommand instance.
        /// </summary>
        public IAsyncCommand CancelCommand => new AsyncCommand(CancelPressedAsync);

        public IAsyncCommand AddToCartCommand => new AsyncCommand(AddToCartPressedAsync);

        public override async Task InitializeAsync()
        {
            Currency = await SecureStorage.GetAsync(Defaults.CurrencyKey);
            // A missing key gives a null string, which Convert.ToInt32 turns into 0, so the enum
            // falls back to its zero value; a non-numeric string would throw FormatException.
            CurrencyPosition = (CurrencyPosition)Convert.ToInt32(await SecureStorage.GetAsync(Defaults.CurrencyPositionKey));

            var productAttributesTemp = new List<ProductDetailsAttributeModel>();

            foreach (var attribute in ProductAttributesTemp)
            {
                // Values are rebuilt rather than reused, so toggling them never mutates the
                // objects in ProductAttributesTemp; CustomerEntersQty is copied, so preselected
                // values stay selected.
                var values = new ObservableRangeCollection<ProductAttributeValueModel>();

                foreach (var attributeValue in attribute.Values)
                {
                    // HasCheckBox comes from the parent attribute's control type; a white swatch
                    // gets the Gray14 application resource as its border, any other swatch uses
                    // its own color.
                    values.Add(new ProductAttributeValueModel
                    {
                        Id = attributeValue.Id,
                        Name = attributeValue.Name,
                        PriceAdjustment = attributeValue.PriceAdjustment,
                        CustomerEntersQty = attributeValue.CustomerEntersQty,
                        HasCheckBox = attribute.AttributeControlType == (int)Domain.AttributeControlType.Checkboxes,
                        PriceAdjustmentValue = attributeValue.PriceAdjustmentValue,
                        ColorSquaresRgb = attributeValue.ColorSquaresRgb,
                        BorderColor = attributeValue.ColorSquaresRgb != (System.Drawing.Color)Color.White ? attributeValue.ColorSquaresRgb : (System.Drawing.Color?)(System.Drawing.Color)(Color)Application.Current.Resources["Gray14"],
                    });
                }

                // IsAdjustment marks the attribute whose ProductAttributeId equals
                // Defaults.AdjustmentAttributeId.
                productAttributesTemp.Add(new ProductDetailsAttributeModel
                {
                    Id = attribute.Id,
                    Name = attribute.Name,
                    IsRequired = attribute.IsRequired,
                    Values = values,
                    IsAdjustment = attribute.ProductAttributeId == Defaults.AdjustmentAttributeId,
                });
            }

            // The collection is replaced in one assignment, so bindings get a single
            // property-changed notification.
            ProductAttributes = new ObservableRangeCollection<ProductDetailsAttributeModel>(productAttributesTemp);

            await base.InitializeAsync();
        }

        private static async Task CancelPressedAsync()
        {
            // Popping only when the stack is non-empty avoids closing a popup that is not open.
            if (PopupNavigation.Instance.PopupStack.Any())
            {
                await MainPagesContainerPage.PopPopupAsync(true);
            }
        }

        private async Task AddToCartPressedAsync()
        {
            try
            {
                IsBusy = true;

                // Maps "product_attribute_{Id}" to the comma-joined Ids of selected values; for
                // example, attribute 5 with values 11 and 13 selected yields "product_attribute_5"
                // = "11,13".
                var attributes = new Dictionary<string, string>();

                foreach (var attribute in ProductAttributes)
                {
                    var ids = string.Join(',', attribute.Values.Where(v => v.CustomerEntersQty).Select(v => v.Id));

                    if (!string.IsNullOrWhiteSpace(ids))
                    {
                        // Two attributes with the same Id would make Add throw, which ends in the
                        // generic error toast.
                        attributes.Add($"product_attribute_{attribute.Id}", ids);
                    }

                    // A required attribute with no selection throws before anything is posted; the
                    // message names the attribute and is shown as a long toast by the catch below.
                    if (attribute.IsRequired && !attributes.Keys.Contains($"product_attribute_{attribute.Id}"))
                    {
                        throw new CustomException(attribute.Name + " este obligatoriu");
                    }
                }

                var addToCartResult = await shoppingCartApiService.AddProductToCartAsync(ProductDetails.Id,
                    ShoppingCartType, attributes);
                // Only a non-null response reporting Success false counts as a rejection; the
                // message names the cart or the wishlist according to ShoppingCartType.
                if (addToCartResult.Item2 is { Success: false })
                {
                    throw new CustomException($"Produsul nu a fost adăugat în {(ShoppingCartType == ShoppingCartType.ShoppingCart ? "coșul de cumpărături" : "lista de dorințe")}");
                }

                // Signals that cart contents changed before the popup is closed.
                MainPagesContainerPage.TriggerShoppingCartItemsModified();

                if (PopupNavigation.Instance.PopupStack.Any())
                {
                    await MainPagesContainerPage.PopPopupAsync(true);
                }

                // Tracks the Id of the cart item whose ProductId matches this product, or null
                // when no such item is in the returned model.
                await facebookConversionsService.TrackEventAsync(ApiConversionsEventType.AddToCart, 
                    addToCartResult.Item2.Model.Items.FirstOrDefault(item => item.ProductId == ProductDetails.Id)?.Id.ToString());

                ToastNotificationService.ShortAlert($"Produsul a fost adăugat în {(ShoppingCartType == ShoppingCartType.ShoppingCart ? "coșul de cumpărături" : "lista de dorințe")}");

                // When this popup was opened from another popup, the follow-up confirmation popup
                // is skipped.
                if (!IsPopupFromPopup)
                {
                    await MainPagesContainerPage.PushPopupAsync(new ProductAddedToCartPopupPage(
                        new ProductSimpleModel
                        {
                            Id = ProductDetails.Id,
                            Name = ProductDetails.Name,
                            ProductPrice = ProductDetails.ProductPrice.Price,
                            ProductPriceValue = ProductDetails.ProductPrice.PriceValue,
                        }, ShoppingCartType, MainColor, SecondColor, FontColor), true);
                }
            }
            catch (Exception e)
            {
                // CustomException messages are shown to the user as they are; any other exception
                // shows only the generic message.
                if (e is CustomException customException)
                {
                    ToastNotificationService.LongAlert(customException.Message);
                }
                else
                {
                    ToastNotificationService.ShortAlert(Defaults.GenericErrorMessage);
                }
            }
            finally
            {
                // Runs on success and on every caught failure, so the busy state is always
                // cleared.
                IsBusy = false;
            }
        }

        /// <summary>
        /// Ignores anything that is not a ProductAttributeValueModel, then finds the value by Id
        /// across all attributes, taking the first attribute that holds that Id, so the passed
        /// object need not be the same instance.
        /// </summary>
        public void AttributeChanged(object obj, bool isSelected)
        {
            if (!(obj is ProductAttributeValueModel productAttributeValue))
            {
                return;
            }

            var attributeValueModel = ProductAttributes
                .FirstOrDefault(pa => pa.Values.Any(v => v.Id == productAttributeValue.Id))?
                .Values.FirstOrDefault(v => v.Id == productAttributeValue.Id);

            if (attributeValueModel == null)
            {
                return;
            }

            // CustomerEntersQty serves as the selection flag that AddToCartPressedAsync reads.
            attributeValueModel.CustomerEntersQty = isSelected;

            // Values without an adjustment leave the price unchanged, though it is still rewritten
            // below; for example, base 100.00 with a 15.50 adjustment becomes 115.50 when selected
            // and 100.00 again when cleared.
            if (attributeValueModel.PriceAdjustmentValue != null)
            {
                ProductBasePrice = attributeValueModel.CustomerEntersQty
                    ? ProductBasePrice + attributeValueModel.PriceAdjustmentValue.DecimalValue
                    : ProductBasePrice - attributeValueModel.PriceAdjustmentValue.DecimalValue;
            }

            // The text uses the fixed "lei" suffix and two-decimal rounding.
            ProductDetails.ProductPrice.Price = $"{Math.Round(ProductBasePrice, 2)} lei";
            // DecimalValue keeps the unrounded price while the parts use the rounded one; for
            // example, 115.456 rounds to 115.46, giving IntegerPart "115" and DecimalPart
            // round(0.46 × 100) = "46".
            ProductDetails.ProductPrice.PriceValue = new PriceModel
            {
                DecimalValue = ProductBasePrice,
                IntegerPart = $"{Math.Truncate(Math.Round(ProductBasePrice, 2)):0}",
                DecimalPart = $"{Math.Round((Math.Round(ProductBasePrice, 2) - Math.Truncate(Math.Round(ProductBasePrice, 2))) * 100):00}"
            };
        }
    }
}
