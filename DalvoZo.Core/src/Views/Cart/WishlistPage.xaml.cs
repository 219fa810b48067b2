/*
 * Builds the wishlist page in code, binding its nav buttons, list, refresh and spinner to the view
 * model; one flag shows either the shimmer or the list.
 */
using DalvoZo.Core.ViewModels.Cart;
using Xamarin.CommunityToolkit.Converters;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DalvoZo.Core.Views.Cart;

[XamlCompilation(XamlCompilationOptions.Compile)]
public sealed partial class WishlistPage : BaseContentPage<WishlistPageViewModel>
{
    #region Fields

    private Grid PageGrid;
    private Grid NavigationBar;

    #endregion

    #region Methods

    /// <summary>
    /// The spinner is added last to row 1, so it draws over the refresh view.
    /// </summary>
    private void InitializeComponent()
    {
        var sideMenuButton = new ImageButton { BackgroundColor = Color.Transparent };
        sideMenuButton.SetBinding(ImageButton.CommandProperty, nameof(WishlistPageViewModel.SideMenuCommand));

        var shareButton = new ImageButton { BackgroundColor = Color.Transparent };
        shareButton.SetBinding(ImageButton.CommandProperty, nameof(WishlistPageViewModel.ShareCommand));
        shareButton.SetBinding(ImageButton.CommandParameterProperty, nameof(WishlistPageViewModel.ShareUrl));

        NavigationBar = new Grid
        {
            ColumnDefinitions =
            {
                new ColumnDefinition { Width = GridLength.Auto },
                new ColumnDefinition { Width = GridLength.Star },
                new ColumnDefinition { Width = GridLength.Auto }
            }
        };
        NavigationBar.Children.Add(sideMenuButton, 0, 0);
        NavigationBar.Children.Add(shareButton, 2, 0);

        var shimmerView = new StackLayout();
        shimmerView.SetBinding(VisualElement.IsVisibleProperty, nameof(WishlistPageViewModel.IsVisibleShimmer));

        var wishlistView = new CollectionView();
        wishlistView.SetBinding(ItemsView.ItemsSourceProperty, nameof(WishlistPageViewModel.WishlistItems));
        wishlistView.SetBinding(VisualElement.IsVisibleProperty, nameof(WishlistPageViewModel.IsVisibleShimmer), converter: new InvertedBoolConverter());

        var contentGrid = new Grid();
        contentGrid.Children.Add(shimmerView);
        contentGrid.Children.Add(wishlistView);

        var refreshView = new RefreshView { Content = contentGrid };
        refreshView.SetBinding(RefreshView.CommandProperty, nameof(WishlistPageViewModel.RefreshCommand));
        refreshView.SetBinding(RefreshView.IsRefreshingProperty, nameof(WishlistPageViewModel.IsRefreshing));

        var busyIndicator = new ActivityIndicator
        {
            HorizontalOptions = LayoutOptions.Center,
            VerticalOptions = LayoutOptions.Center
        };
        busyIndicator.SetBinding(ActivityIndicator.IsRunningProperty, nameof(WishlistPageViewModel.IsBusy));
        busyIndicator.SetBinding(VisualElement.IsVisibleProperty, nameof(WishlistPageViewModel.IsBusy));

        PageGrid = new Grid
        {
            RowDefinitions =
            {
                new RowDefinition { Height = GridLength.Auto },
                new RowDefinition { Height = GridLength.Star }
            }
        };
        PageGrid.Children.Add(NavigationBar, 0, 0);
        PageGrid.Children.Add(refreshView, 0, 1);
        PageGrid.Children.Add(busyIndicator, 0, 1);

        Content = PageGrid;
    }

    #endregion
}
