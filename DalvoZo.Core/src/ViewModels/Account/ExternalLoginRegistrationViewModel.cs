/*
 * Handles signing in through Facebook, Google and Apple for the account screens;
 * LoginPageViewModel builds on it. Each handler gets the user's identity and token from the
 * provider and passes them to IAccountService.ExternalAuthenticateAsync. On success, each handler
 * reloads the shopping cart and wishlist view models held in the main container's tabs, pops to
 * the root page and shows a toast. All three handlers share one error policy: a CustomException
 * shows its own message in a long toast, anything else shows the generic short toast, and IsBusy
 * is cleared in finally.
 */
using System;
using System.Threading.Tasks;
using DalvoZo.Core.ApiClient.Domain.Authentication;
using DalvoZo.Core.ApiClient.Services;
using DalvoZo.Core.Helpers;
using DalvoZo.Core.Models.Account;
using DalvoZo.Core.Services.Account;
using DalvoZo.Core.Services.DependencyServices;
using DalvoZo.Core.ViewModels.Cart;
using DalvoZo.Core.Views.Common;
using DalvoZo.Core.Views.Products;
using System.Linq;
using Plugin.FacebookClient;
using Xamarin.CommunityToolkit.ObjectModel;
using Xamarin.Forms;

namespace DalvoZo.Core.ViewModels.Account
{
    /// <summary>
    /// Represents the external (3rd party) login registration services view model
    /// </summary>
    public class ExternalLoginRegistrationViewModel : BaseViewModel
    {
        #region Private fields

        /// <summary>
        /// Performs the server-side external authentication once a provider has returned the user's
        /// identity and token.
        /// </summary>
        private readonly IAccountService accountService;

        #endregion

        #region Dependency services

        /// <summary>
        /// Resolved from the Xamarin.Forms DependencyService rather than injected; only the Apple
        /// handler uses it.
        /// </summary>
        private readonly IAppleSignInService appleSignInService;

        #endregion

        #region Constructors

        public ExternalLoginRegistrationViewModel(IAccountService accountService)
            : base(true)
        {
            this.accountService = accountService;

            // Resolved on every platform at construction, although only the iOS path of
            // AppleLoginPressedAsync calls it.
            appleSignInService = DependencyService.Resolve<IAppleSignInService>();
        }

        #endregion

        #region Commands

        /// <summary>
        /// Each read of a command property builds a new AsyncCommand that wraps the matching
        /// handler.
        /// </summary>
        public IAsyncCommand FacebookLoginCommand => new AsyncCommand(FacebookLoginPressedAsync);

        public IAsyncCommand GoogleLoginCommand => new AsyncCommand(GoogleLoginPressedAsync);

        public IAsyncCommand AppleLoginCommand => new AsyncCommand(AppleLoginPressedAsync);

        #endregion

        #region Command functions

        /// <summary>
        /// Shows the Facebook login dialog, and only a Completed status leads to authentication.
        /// This handler is public, unlike the Google and Apple ones.
        /// </summary>
        public async Task FacebookLoginPressedAsync()
        {
            IsBusy = true;

            try
            {
                // Asks for the email and public_profile permissions; the returned Status selects
                // the branch of the switch below.
                var response = await CrossFacebookClient.Current.LoginAsync(
                    new[] { "email", "public_profile" });

                // If the top page of the main navigation stack is a ProductDetailsPage when the
                // dialog returns, the handler stops here without authenticating or showing a
                // toast; finally still clears IsBusy.
                if (MainPagesContainerPage.MainNavigation.NavigationStack.Last() is ProductDetailsPage)
                    return;

                switch (response.Status)
                {
                    case FacebookActionStatus.Completed:

                        // Fetches id, email, name and first_name for the logged-in user, which
                        // come back as a JSON string in Data.
                        var userDataResponse = await CrossFacebookClient.Current.RequestUserDataAsync(
                            new[] { "id", "email", "name", "first_name" }, new string[] { });

                        // Puts the JSON into a RestResponse's Content so that the shared API
                        // serializer can map it onto ExternalUserModel.
                        var userModel = BaseApiService.SystemTextJsonSerializer.Deserialize<ExternalUserModel>(new RestSharp.RestResponse
                        { Content = userDataResponse.Data });

                        // Sends the user data and the plugin's current access token. If this
                        // throws, the catch runs and no cart refresh or navigation happens.
                        await accountService.ExternalAuthenticateAsync(
                            ExternalAuthenticationMethod.Facebook, userModel, CrossFacebookClient.Current.ActiveToken);
                        
                        //initialize shopping cart and wishlist so nr of products remains updated
                        var shoppingCartPage = ((ShoppingCartPageViewModel)((NavigationPage)MainPagesContainerPage.ContainerPage.Detail.Children[2]).RootPage.BindingContext);
                        // These casts expect Children[2] and Children[3] of the container's detail
                        // page to be navigation pages whose root pages are bound to the cart and
                        // wishlist view models. If other pages sit there, the cast throws and the
                        // user sees the generic toast, even though authentication already
                        // succeeded.
                        var wishlistPage = ((WishlistPageViewModel)((NavigationPage)MainPagesContainerPage.ContainerPage.Detail.Children[3]).RootPage.BindingContext);
                        // The cart view model's flag is raised only while both reloads run.
                        shoppingCartPage.IsRefreshingAfterLoggedIn = true;

                        // Both reloads run at the same time; WhenAll waits for both and rethrows
                        // if either one fails.
                        await Task.WhenAll(new[] { shoppingCartPage.InitializeAsync(), wishlistPage.InitializeAsync() });

                        shoppingCartPage.IsRefreshingAfterLoggedIn = false;
                        
                        // External logins return to the root page, while the password login pops a
                        // single page.
                        await MainPagesContainerPage.PopToRootAsync();
                        ToastNotificationService.ShortAlert("V-ați autentificat");

                        return;

                    // Cancelled and Unauthorized both produce the generic error toast. Any other
                    // status goes to default and returns without a message.
                    case FacebookActionStatus.Cancelled:
                    case FacebookActionStatus.Unauthorized:
                        ToastNotificationService.ShortAlert(Defaults.GenericErrorMessage);
                        return;

                    default:
                        return;
                }
            }
            catch (Exception exception)
            {
                // The early returns in this catch still run finally, so IsBusy is cleared on every
                // path.
                if (exception is CustomException customException)
                {
                    ToastNotificationService.LongAlert(customException.Message);
                    return;
                }

                ToastNotificationService.ShortAlert(Defaults.GenericErrorMessage);
            }
            finally { IsBusy = false; }
        }
        
        /// <summary>
        /// Follows the Facebook flow, but the plugin result already holds the profile, so its
        /// fields are copied one by one, with GivenName going into FirstName.
        /// </summary>
        private async Task GoogleLoginPressedAsync()
        {
            IsBusy = true;

            try
            {
                var response = await Plugin.GoogleClient.CrossGoogleClient.Current.LoginAsync();

                // A null Data means no user came back; authentication is skipped and the generic
                // error toast is shown.
                if (response.Data != null)
                {
                    var userModel = new ExternalUserModel
                    {
                        Id = response.Data.Id,
                        Email = response.Data.Email,
                        Name = response.Data.Name,
                        FirstName = response.Data.GivenName
                    };

                    // The external token here is the Google plugin's current AccessToken.
                    await accountService.ExternalAuthenticateAsync(
                        ExternalAuthenticationMethod.Google, userModel, Plugin.GoogleClient.CrossGoogleClient.Current.AccessToken);
                    
                    //initialize shopping cart and wishlist so nr of products remains updated
                    var shoppingCartPage = ((ShoppingCartPageViewModel)((NavigationPage)MainPagesContainerPage.ContainerPage.Detail.Children[2]).RootPage.BindingContext);
                    var wishlistPage = ((WishlistPageViewModel)((NavigationPage)MainPagesContainerPage.ContainerPage.Detail.Children[3]).RootPage.BindingContext);
                    shoppingCartPage.IsRefreshingAfterLoggedIn = true;

                    await Task.WhenAll(new[] { shoppingCartPage.InitializeAsync(), wishlistPage.InitializeAsync() });

                    shoppingCartPage.IsRefreshingAfterLoggedIn = false;

                    await MainPagesContainerPage.PopToRootAsync();
                    ToastNotificationService.ShortAlert("V-ați autentificat");

                    return;
                }

                ToastNotificationService.ShortAlert(Defaults.GenericErrorMessage);
            }
            catch (Exception exception)
            {
                if (exception is CustomException customException)
                {
                    ToastNotificationService.LongAlert(customException.Message);
                    return;
                }

                ToastNotificationService.ShortAlert(Defaults.GenericErrorMessage);
            }
            finally { IsBusy = false; }
        }

        private async Task AppleLoginPressedAsync()
        {
            // On any platform other than iOS the handler returns before IsBusy is set, so the
            // command does nothing there.
            if (Device.RuntimePlatform != Device.iOS)
                return;

            IsBusy = true;

            try
            {
                var response = await appleSignInService.LoginAsync();

                // A null response from the sign-in service ends the handler with no toast, unlike
                // the Google path.
                if (response != null)
                {
                    var userModel = new ExternalUserModel
                    {
                        Id = response.UserId,
                        Email = response.Email,
                        Name = response.Name,
                        FirstName = response.FirstName
                    };

                    // The token comes from the sign-in response rather than from a plugin
                    // singleton.
                    await accountService.ExternalAuthenticateAsync(
                        ExternalAuthenticationMethod.Apple, userModel, response.Token);
                    
                    //initialize shopping cart and wishlist so nr of products remains updated
                    var shoppingCartPage = ((ShoppingCartPageViewModel)((NavigationPage)MainPagesContainerPage.ContainerPage.Detail.Children[2]).RootPage.BindingContext);
                    var wishlistPage = ((WishlistPageViewModel)((NavigationPage)MainPagesContainerPage.ContainerPage.Detail.Children[3]).RootPage.BindingContext);
                    shoppingCartPage.IsRefreshingAfterLoggedIn = true;

                    await Task.WhenAll(new[] { shoppingCartPage.InitializeAsync(), wishlistPage.InitializeAsync() });

                    shoppingCartPage.IsRefreshingAfterLoggedIn = false;

                    await MainPagesContainerPage.PopToRootAsync();
                    ToastNotificationService.ShortAlert("V-ați autentificat");
                }
            }
            catch (Exception exception)
            {
                if (exception is CustomException customException)
                {
                    ToastNotificationService.LongAlert(customException.Message);
                    return;
                }

                ToastNotificationService.ShortAlert(Defaults.GenericErrorMessage);
            }
            finally { IsBusy = false; }
        }

        #endregion
    }
}
