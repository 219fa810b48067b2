/*
 * Builds the navigation bar in code, with every binding resolved against the view's binding
 * context. A root grid takes a background tap bound to BackgroundCommand and a Path whose shape
 * comes from BackgroundGeometry, with a five-column item row laid over it. CreateItem builds each
 * cell: a tap bound to its command, an image or a selected/unselected image pair, and an optional
 * count badge.
 */
using DalvoZo.Core.ViewModels.Common;
using Xamarin.CommunityToolkit.Converters;
using Xamarin.Forms;

namespace DalvoZo.Core.Views.Common
{
    public sealed partial class NavigationBarView : BaseContentView<NavigationBarViewModel>
    {
        private Xamarin.Forms.Shapes.Path Path;

        public NavigationBarView()
        {
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            var root = new Grid();

            var backgroundTap = new TapGestureRecognizer();
            backgroundTap.SetBinding(TapGestureRecognizer.CommandProperty, nameof(NavigationBarViewModel.BackgroundCommand));
            root.GestureRecognizers.Add(backgroundTap);

            Path = new Xamarin.Forms.Shapes.Path();
            Path.SetBinding(Xamarin.Forms.Shapes.Path.DataProperty, nameof(NavigationBarViewModel.BackgroundGeometry));
            root.Children.Add(Path);

            var items = new Grid
            {
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = GridLength.Star },
                    new ColumnDefinition { Width = GridLength.Star },
                    new ColumnDefinition { Width = GridLength.Star },
                    new ColumnDefinition { Width = GridLength.Star },
                    new ColumnDefinition { Width = GridLength.Star }
                }
            };

            items.Children.Add(CreateItem(
                nameof(NavigationBarViewModel.HomeCommand),
                nameof(NavigationBarViewModel.IsSelectedHomePage),
                null), 0, 0);
            items.Children.Add(CreateItem(
                nameof(NavigationBarViewModel.SearchProductsCommand),
                nameof(NavigationBarViewModel.IsSelectedSearchProductsPage),
                null), 1, 0);
            items.Children.Add(CreateItem(
                nameof(NavigationBarViewModel.ShoppingCartCommand),
                null,
                nameof(NavigationBarViewModel.ShoppingCartItemsCount)), 2, 0);
            items.Children.Add(CreateItem(
                nameof(NavigationBarViewModel.WishlistCommand),
                nameof(NavigationBarViewModel.IsSelectedWishlistPage),
                nameof(NavigationBarViewModel.WishlistItemsCount)), 3, 0);
            items.Children.Add(CreateItem(
                nameof(NavigationBarViewModel.AccountCommand),
                nameof(NavigationBarViewModel.IsSelectedAccountPage),
                null), 4, 0);

            root.Children.Add(items);

            Content = root;
        }

        private static View CreateItem(string commandPath, string isSelectedPath, string itemsCountPath)
        {
            var item = new Grid();

            var tap = new TapGestureRecognizer();
            tap.SetBinding(TapGestureRecognizer.CommandProperty, commandPath);
            item.GestureRecognizers.Add(tap);

            // A null path, as for the shopping cart, yields a single image with no selected state.
            if (isSelectedPath != null)
            {
                var selected = new Image();
                selected.SetBinding(VisualElement.IsVisibleProperty, isSelectedPath);
                item.Children.Add(selected);

                var unselected = new Image();
                // Both images bind the same value, one through InvertedBoolConverter, so only one
                // shows at a time.
                unselected.SetBinding(VisualElement.IsVisibleProperty, isSelectedPath, converter: new InvertedBoolConverter());
                item.Children.Add(unselected);
            }
            else
            {
                item.Children.Add(new Image());
            }

            if (itemsCountPath != null)
            {
                var countLabel = new Label();
                countLabel.SetBinding(Label.TextProperty, itemsCountPath);

                var badge = new Frame
                {
                    HorizontalOptions = LayoutOptions.End,
                    VerticalOptions = LayoutOptions.Start,
                    Content = countLabel
                };
                // The badge's visibility comes from IsNotNullOrEmptyConverter applied to the same
                // count value the label displays.
                badge.SetBinding(VisualElement.IsVisibleProperty, itemsCountPath, converter: new IsNotNullOrEmptyConverter());
                item.Children.Add(badge);
            }

            return item;
        }
    }
}
