/*
 * Builds the cards page in code: a back-button row above a refreshable card list, shimmer
 * placeholder and spinner, all bound to view model state.
 */
using DalvoZo.Core.ViewModels.Payment;
using Xamarin.Forms;
using Xamarin.Forms.Skeleton;
using Xamarin.Forms.Xaml;
 
namespace DalvoZo.Core.Views.Payment;
 
[XamlCompilation(XamlCompilationOptions.Compile)]
public sealed partial class CardsPage : BaseContentPage<CardsPageViewModel>
{
    private Grid PageGrid;
    private Grid NavigationBar;

    /// <summary>
    /// Children sharing a grid cell overlap, with later ones drawn on top, so the spinner covers
    /// the shimmer, which covers the list.
    /// </summary>
    private void InitializeComponent()
    {
        var backButton = new ImageButton
        {
            BackgroundColor = Color.Transparent,
            HorizontalOptions = LayoutOptions.Start,
            VerticalOptions = LayoutOptions.Center
        };
        backButton.SetBinding(ImageButton.CommandProperty, nameof(CardsPageViewModel.BackCommand));

        NavigationBar = new Grid();
        NavigationBar.Children.Add(backButton);

        var cardsList = new CollectionView();
        cardsList.SetBinding(ItemsView.ItemsSourceProperty, nameof(CardsPageViewModel.Cards));

        var refreshView = new RefreshView { Content = cardsList };
        refreshView.SetBinding(RefreshView.CommandProperty, nameof(CardsPageViewModel.RefreshCommand));
        refreshView.SetBinding(RefreshView.IsRefreshingProperty, nameof(CardsPageViewModel.IsRefreshing), BindingMode.TwoWay);

        var shimmer = new StackLayout();
        shimmer.SetBinding(IsVisibleProperty, nameof(CardsPageViewModel.IsVisibleShimmer));
        shimmer.SetBinding(Skeleton.IsBusyProperty, nameof(CardsPageViewModel.IsVisibleShimmer));

        var busyIndicator = new ActivityIndicator
        {
            HorizontalOptions = LayoutOptions.Center,
            VerticalOptions = LayoutOptions.Center
        };
        busyIndicator.SetBinding(ActivityIndicator.IsRunningProperty, nameof(CardsPageViewModel.IsBusy));
        busyIndicator.SetBinding(IsVisibleProperty, nameof(CardsPageViewModel.IsBusy));

        var contentGrid = new Grid();
        contentGrid.Children.Add(refreshView);
        contentGrid.Children.Add(shimmer);
        contentGrid.Children.Add(busyIndicator);

        PageGrid = new Grid
        {
            RowDefinitions =
            {
                new RowDefinition { Height = GridLength.Auto },
                new RowDefinition { Height = GridLength.Star }
            }
        };
        PageGrid.Children.Add(NavigationBar, 0, 0);
        PageGrid.Children.Add(contentGrid, 0, 1);

        Content = PageGrid;
    }
}
