/*
 * Builds in code the row shown for each product attachment: a glyph, a thumbnail and a name in a
 * three-column grid, where a tap sends the item's DownloadId to DownloadAttachmentCommand. The
 * page constructor only loads its XAML. The template's data bindings resolve against each
 * attachment item, while the command is found on the nearest ancestor whose binding context is a
 * ProductDetailsPageViewModel.
 */
using DalvoZo.Core.Helpers;
using DalvoZo.Core.Models.Catalog;
using DalvoZo.Core.Models.SevenSpikes;
using DalvoZo.Core.ViewModels.Products;
using Plugin.GoogleClient;
using Rg.Plugins.Popup.Extensions;
using Xamarin.CommunityToolkit.Effects;
using Xamarin.CommunityToolkit.Extensions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Plugin.StoreReview;
using DalvoZo.Core.ApiClient.Domain.Product;
using DalvoZo.Core.Models.Media;
using DalvoZo.Core.Domain;
using DalvoZo.Core.Views.Payment;
using DalvoZo.Core.Views.Products;

namespace DalvoZo.Core.Views.Products
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public sealed partial class ProductDetailsPage : BaseContentPage<ProductDetailsPageViewModel>
    {
        public ProductDetailsPage()
        {
            InitializeComponent();
        }

        private sealed partial class AttachmentItemTemplate
        {
            /// <summary>
            /// Creates a fresh Grid on every call, so no control instance is shared between items.
            /// </summary>
            internal object LoadDataTemplate()
            {
                var iconLabel = new Label
                {
                    VerticalOptions = LayoutOptions.Center,
                    VerticalTextAlignment = TextAlignment.Center,
                    FontFamily = $"{ Application.Current.Resources["FontAwesomeSolid"] as string }",
                    FontSize = 20,
                    Margin = 0,
                    TextColor = (Color)Application.Current.Resources["PrimaryColor"],
                    Text = "\uF019"
                };
                Grid.SetColumn(iconLabel, 0);
                Grid.SetRow(iconLabel, 0);

                var image = new Image
                {
                    Aspect = Aspect.AspectFit,
                    HeightRequest = 80
                };
                Grid.SetColumn(image, 1);
                Grid.SetRow(image, 0);
                // The cell is 50 wide by 40 high, so AspectFit shrinks the image below its 80
                // height request while keeping its proportions.
                image.SetBinding(Image.SourceProperty, "ImageUrl");

                var nameLabel = new Label
                {
                    Style = Application.Current.Resources["MediumLabelStyle"] as Style,
                    VerticalTextAlignment = TextAlignment.Center,
                    TextColor = Color.Black,
                    FontSize = 14
                };
                Grid.SetColumn(nameLabel, 2);
                Grid.SetRow(nameLabel, 0);
                nameLabel.SetBinding(Label.TextProperty, "Name", BindingMode.OneWay);

                var grid = new Grid
                {
                    ColumnDefinitions = new ColumnDefinitionCollection { new ColumnDefinition { Width = new GridLength(20, GridUnitType.Absolute) }, new ColumnDefinition { Width = new GridLength(50, GridUnitType.Absolute) }, new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) } },
                    RowDefinitions = new RowDefinitionCollection { new RowDefinition { Height = new GridLength(40, GridUnitType.Absolute) } },
                    Children =
                    {
                        iconLabel,
                        image,
                        nameLabel,
                    }
                };
                // The relative source skips the item's own context and climbs to the page view
                // model, so the command comes from the page while the parameter on the next line
                // comes from the item.
                grid.SetBinding(TouchEffect.CommandProperty, new Binding("DownloadAttachmentCommand", source: new RelativeBindingSource(RelativeBindingSourceMode.FindAncestorBindingContext, typeof(ProductDetailsPageViewModel))));
                grid.SetBinding(TouchEffect.CommandParameterProperty, "DownloadId");
                grid.SetValue(TouchEffect.NativeAnimationProperty, true);
                // Unlike the earlier reads, a dynamic resource keeps tracking
                // TransparentWhiteColor if that key is later replaced.
                grid.SetDynamicResource(TouchEffect.NativeAnimationColorProperty, "TransparentWhiteColor");
                return grid;
            }
        }
    }
}
