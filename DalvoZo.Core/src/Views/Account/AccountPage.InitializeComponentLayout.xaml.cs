/*
 * Builds the account page in code as a four-row grid: navigation bar, role frame, menu list and
 * logout button, each bound to view model members by name.
 */
using System.Runtime.CompilerServices;
using Xamarin.CommunityToolkit.Extensions;
using Xamarin.CommunityToolkit.ObjectModel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using DalvoZo.Core.Models.Navigation;
using DalvoZo.Core.Pages;
using DalvoZo.Core.PanModal;
using DalvoZo.Core.Services;
using DalvoZo.Core.ViewModels.Account;

namespace DalvoZo.Core.Views.Account
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public sealed partial class AccountPage : BaseContentPage<AccountPageViewModel>
    {
        private Grid PageGrid;
        private Grid NavigationBar;

        /// <summary>
        /// The bindings name no source, so they resolve against whatever BindingContext the page
        /// holds. Only the third row is star-sized, so the menu list takes the leftover height.
        /// </summary>
        private void InitializeComponent()
        {
            var sideMenuButton = new Button { Text = "☰" };
            sideMenuButton.SetBinding(Button.CommandProperty, nameof(AccountPageViewModel.SideMenuCommand));

            var greetingLabel = new Label { VerticalOptions = LayoutOptions.Center };
            greetingLabel.SetBinding(Label.TextProperty, nameof(AccountPageViewModel.Greeting));

            NavigationBar = new Grid
            {
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = GridLength.Auto },
                    new ColumnDefinition { Width = GridLength.Star }
                }
            };
            NavigationBar.Children.Add(sideMenuButton, 0, 0);
            NavigationBar.Children.Add(greetingLabel, 1, 0);

            var customerRoleLabel = new Label();
            customerRoleLabel.SetBinding(Label.TextProperty, nameof(AccountPageViewModel.CustomerRole));

            var customerRoleFrame = new Frame
            {
                HorizontalOptions = LayoutOptions.Start,
                Content = customerRoleLabel
            };
            customerRoleFrame.SetBinding(VisualElement.BackgroundColorProperty, nameof(AccountPageViewModel.CustomerRoleColor));
            customerRoleFrame.SetBinding(VisualElement.IsVisibleProperty, nameof(AccountPageViewModel.IsConnectCustomerRole));

            var accountMenu = new CollectionView();
            accountMenu.SetBinding(ItemsView.ItemsSourceProperty, nameof(AccountPageViewModel.AccountMenuItems));

            var logoutButton = new Button { Text = "Log out" };
            logoutButton.SetBinding(Button.CommandProperty, nameof(AccountPageViewModel.LogoutCommand));

            PageGrid = new Grid
            {
                RowDefinitions =
                {
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Star },
                    new RowDefinition { Height = GridLength.Auto }
                }
            };
            PageGrid.Children.Add(NavigationBar, 0, 0);
            PageGrid.Children.Add(customerRoleFrame, 0, 1);
            PageGrid.Children.Add(accountMenu, 0, 2);
            PageGrid.Children.Add(logoutButton, 0, 3);

            Content = PageGrid;
        }
    }
}
