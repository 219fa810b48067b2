/*
 * Builds the item template for the cart's selectable gift list, where each gift is drawn as a
 * framed card. Every binding resolves against the item's own binding context, so one gift's
 * Selected flag drives three things: its check box, a bold name and an accent border. The price
 * row shows the whole and fractional parts from PriceValue and stays hidden when there is no
 * price.
 */
using DalvoZo.Core.Models.Cart;
using DalvoZo.Core.Models.Gifts;
using DalvoZo.Core.Models.Shipping;
using DalvoZo.Core.Services.Localization;
using DalvoZo.Core.ViewModels.Cart;
using Xamarin.CommunityToolkit.Converters;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DalvoZo.Core.Views.Cart
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public sealed partial class ShoppingCartPage : BaseContentPage<ShoppingCartPageViewModel>
    {
        private DataTemplate CreateGiftItemTemplate()
        {
            // The factory runs once per displayed item, so each card gets its own controls and
            // triggers.
            return new DataTemplate(() =>
            {
                var selectedCheckBox = new CheckBox();
                // IsChecked binds two-way by default, so tapping the box writes Selected back, and
                // that fires both triggers below.
                selectedCheckBox.SetBinding(CheckBox.IsCheckedProperty, nameof(GiftModel.Selected));

                var pictureImage = new Image { Aspect = Aspect.AspectFit };
                // This path is a string, so renaming these members won't break the build, only
                // this binding.
                pictureImage.SetBinding(Image.SourceProperty, "DefaultPictureModel.ImageUrl");

                var nameLabel = new Label();
                nameLabel.SetBinding(Label.TextProperty, nameof(GiftModel.Name));
                // When Selected turns false, the trigger restores the label's normal font
                // attributes.
                var nameSelectedTrigger = new DataTrigger(typeof(Label))
                {
                    Binding = new Binding(nameof(GiftModel.Selected)),
                    Value = true
                };
                nameSelectedTrigger.Setters.Add(new Setter { Property = Label.FontAttributesProperty, Value = FontAttributes.Bold });
                nameLabel.Triggers.Add(nameSelectedTrigger);

                var integerPartLabel = new Label();
                integerPartLabel.SetBinding(Label.TextProperty, "PriceValue.IntegerPart");

                var decimalPartLabel = new Label();
                decimalPartLabel.SetBinding(Label.TextProperty, "PriceValue.DecimalPart");

                var priceLayout = new StackLayout
                {
                    Orientation = StackOrientation.Horizontal,
                    Children = { integerPartLabel, decimalPartLabel }
                };
                // If PriceValue is null, the whole row hides instead of showing empty labels.
                priceLayout.SetBinding(VisualElement.IsVisibleProperty, nameof(GiftModel.PriceValue), converter: new IsNotNullConverter());

                var giftFrame = new Frame
                {
                    Content = new StackLayout
                    {
                        Children = { selectedCheckBox, pictureImage, nameLabel, priceLayout }
                    }
                };
                var frameSelectedTrigger = new DataTrigger(typeof(Frame))
                {
                    Binding = new Binding(nameof(GiftModel.Selected)),
                    Value = true
                };
                frameSelectedTrigger.Setters.Add(new Setter { Property = Frame.BorderColorProperty, Value = Color.Accent });
                giftFrame.Triggers.Add(frameSelectedTrigger);

                return giftFrame;
            });
        }
    }
}
