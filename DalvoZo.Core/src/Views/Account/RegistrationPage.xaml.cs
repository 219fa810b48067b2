/*
 * Builds the registration screen: the constructor loads the page's XAML, and ApplyBindings creates
 * the remaining controls in code and ties each to a view model member by a string path. Text and
 * checkbox input flow back into RegistrationModel two-way, buttons and a label tap run commands,
 * and the finished stack is added to PageGrid.
 */
using DalvoZo.Core.Controls;
using DalvoZo.Core.ViewModels.Account;
using Xamarin.CommunityToolkit.Converters;
using Xamarin.Forms;

namespace DalvoZo.Core.Views.Account
{
    public sealed partial class RegistrationPage : BaseContentPage<RegistrationPageViewModel>
    {
        public RegistrationPage()
        {
            // InitializeComponent loads the XAML content first, so later steps can use the
            // elements it defines.
            InitializeComponent();
            ResolveStatusBarHeight();
        }

        /// <summary>
        /// Binding paths are plain strings resolved at runtime against each control's inherited
        /// BindingContext, so a renamed view model property is not caught at compile time.
        /// </summary>
        private void ApplyBindings()
        {
            var backButton = new Button();
            backButton.SetBinding(Button.CommandProperty, "BackCommand");
            NavigationBar.Children.Add(backButton);

            // TwoWay lets typed text write back into RegistrationModel; both password entries and
            // the consent checkbox use the same mode.
            EmailEntry.SetBinding(Entry.TextProperty, "RegistrationModel.Email", BindingMode.TwoWay);

            var passwordEntry = new BorderlessEntry { IsPassword = true };
            passwordEntry.SetBinding(Entry.TextProperty, "RegistrationModel.Password", BindingMode.TwoWay);

            var confirmPasswordEntry = new BorderlessEntry { IsPassword = true };
            confirmPasswordEntry.SetBinding(Entry.TextProperty, "RegistrationModel.ConfirmPassword", BindingMode.TwoWay);

            // Tapping the label runs GdprConsentToggleCommand, giving the consent text its own
            // action beside the checkbox.
            var gdprConsentTap = new TapGestureRecognizer();
            gdprConsentTap.SetBinding(TapGestureRecognizer.CommandProperty, "GdprConsentToggleCommand");
            var gdprConsentLabel = new Label();
            gdprConsentLabel.GestureRecognizers.Add(gdprConsentTap);

            var gdprConsentCheckBox = new CheckBox();
            gdprConsentCheckBox.SetBinding(CheckBox.IsCheckedProperty, "RegistrationModel.IsCheckedGdprConsent", BindingMode.TwoWay);

            var registerButton = new Button();
            registerButton.SetBinding(Button.CommandProperty, "RegisterCommand");

            var loginButton = new Button();
            loginButton.SetBinding(Button.CommandProperty, "LoginCommand");

            var socialLoginSeparator = new BoxView();
            // The converter flips the flag: IsHuaweiDevice true gives IsVisible false, and false
            // keeps the control shown; the Facebook and Google buttons follow this rule, but the
            // Apple button has no visibility binding.
            socialLoginSeparator.SetBinding(IsVisibleProperty, new Binding("IsHuaweiDevice", converter: new InvertedBoolConverter()));

            var facebookLoginButton = new Button();
            facebookLoginButton.SetBinding(IsVisibleProperty, new Binding("IsHuaweiDevice", converter: new InvertedBoolConverter()));
            facebookLoginButton.SetBinding(Button.CommandProperty, "FacebookLoginCommand");

            var googleLoginButton = new Button();
            googleLoginButton.SetBinding(IsVisibleProperty, new Binding("IsHuaweiDevice", converter: new InvertedBoolConverter()));
            googleLoginButton.SetBinding(Button.CommandProperty, "GoogleLoginCommand");

            var appleLoginButton = new Button();
            appleLoginButton.SetBinding(Button.CommandProperty, "AppleLoginCommand");

            var registrationWaitingIndicator = new ActivityIndicator();
            // Both properties follow IsBusy, so the spinner is shown and animating only while
            // busy.
            registrationWaitingIndicator.SetBinding(ActivityIndicator.IsRunningProperty, "IsBusy");
            registrationWaitingIndicator.SetBinding(IsVisibleProperty, "IsBusy");

            var form = new StackLayout
            {
                Children =
                {
                    passwordEntry,
                    confirmPasswordEntry,
                    new StackLayout
                    {
                        Orientation = StackOrientation.Horizontal,
                        Children = { gdprConsentCheckBox, gdprConsentLabel }
                    },
                    registerButton,
                    loginButton,
                    socialLoginSeparator,
                    facebookLoginButton,
                    googleLoginButton,
                    appleLoginButton,
                    registrationWaitingIndicator
                }
            };
            // EmailEntry is not part of this stack; it keeps its place from the XAML.
            PageGrid.Children.Add(form);
        }
    }
}
