/*
 * Builds the brand list's item template, which shows each item's picture and runs the page view
 * model's ManufacturerCommand, passing the tapped item, when the picture is tapped.
 */
using DalvoZo.Core.ViewModels.SideMenu;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DalvoZo.Core.Views.SideMenu
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    [XamlFilePath("Views\\SideMenu\\BrandsPage.xaml")]
    public sealed partial class BrandsPage : BaseContentPage<BrandsPageViewModel>
    {
        #region methods

        private static DataTemplate CreateBrandItemTemplate()
        {
            return new DataTemplate(() =>
            {
                var image = new Image();
                image.SetBinding(Image.SourceProperty, "PictureModel.ImageUrl");

                var tapGesture = new TapGestureRecognizer();
                // The "." path hands the whole bound item to the command.
                tapGesture.SetBinding(TapGestureRecognizer.CommandParameterProperty, ".");
                // Each item's own binding context is the item, so the command is looked up on the
                // nearest ancestor whose binding context is a BrandsPageViewModel.
                tapGesture.SetBinding(TapGestureRecognizer.CommandProperty,
                    new Binding("ManufacturerCommand", source: new RelativeBindingSource(RelativeBindingSourceMode.FindAncestorBindingContext, typeof(BrandsPageViewModel))));
                image.GestureRecognizers.Add(tapGesture);

                return image;
            });
        }

        #endregion
    }
}
