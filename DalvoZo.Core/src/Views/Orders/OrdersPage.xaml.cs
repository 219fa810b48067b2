/*
 * Builds the orders screen in code: a back button above a pull-to-refresh order list that shows
 * skeleton placeholders while loading.
 */
using DalvoZo.Core.ViewModels.Orders;
using Xamarin.CommunityToolkit.UI.Views;
using Xamarin.Forms;
using Xamarin.Forms.Skeleton;
using Xamarin.Forms.Xaml;

namespace DalvoZo.Core.Views.Orders
{
    public sealed partial class OrdersPage : BaseContentPage<OrdersPageViewModel>
    {
        private Grid PageGrid;
        private Grid NavigationBar;

        /// <summary>
        /// IsRefreshing binds two-way, so pulling the list sets it and the view model can clear it.
        /// </summary>
        private void InitializeComponent()
        {
            var backButton = new ImageButton
            {
                BackgroundColor = Color.Transparent,
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.Center
            };
            backButton.SetBinding(ImageButton.CommandProperty, nameof(OrdersPageViewModel.BackCommand));

            NavigationBar = new Grid();
            NavigationBar.Children.Add(backButton);

            var refreshView = new RefreshView();
            refreshView.SetBinding(RefreshView.CommandProperty, nameof(OrdersPageViewModel.RefreshCommand));
            refreshView.SetBinding(RefreshView.IsRefreshingProperty, nameof(OrdersPageViewModel.IsRefreshing), BindingMode.TwoWay);

            var shimmerLayout = new StackLayout();
            shimmerLayout.SetValue(Skeleton.IsParentProperty, true);
            shimmerLayout.SetBinding(Skeleton.IsBusyProperty, nameof(OrdersPageViewModel.IsVisibleShimmer));

            var ordersView = new CollectionView();
            ordersView.SetBinding(ItemsView.ItemsSourceProperty, nameof(OrdersPageViewModel.CustomerOrders));
            ordersView.SetBinding(Skeleton.IsBusyProperty, nameof(OrdersPageViewModel.IsVisibleShimmer));

            shimmerLayout.Children.Add(ordersView);
            refreshView.Content = shimmerLayout;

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

            Content = PageGrid;
        }
    }
}
