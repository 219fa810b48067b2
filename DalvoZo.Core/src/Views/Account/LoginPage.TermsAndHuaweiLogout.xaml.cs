/*
 * Builds the login page's terms-and-privacy label from localized strings, turns off email
 * capitalization on some platforms or locales, and passes the Huawei flag through to the view
 * model. When the page is about to disappear on a device flagged as Huawei, it runs account-kit
 * calls in order, waits until App.Accounts is empty, then silently logs in again and logs out if
 * accounts came back.
 */
using System.Threading.Tasks;
using DalvoZo.Core.Controls;
using DalvoZo.Core.Models.Account;
using DalvoZo.Core.ViewModels.Account;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;
using Xamarin.Essentials;
using DalvoZo.Core.Resources;
using System.Linq;

namespace DalvoZo.Core.Views.Account
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public sealed partial class LoginPage : BaseContentPage<LoginPageViewModel>
    {
        public LoginPage()
        {
            InitializeComponent();

            // Runs before any Lang string below is read.
            Lang.Initialize();

            ValidationLabel.FormattedText = new FormattedString
            {
                Spans  =
                {
                    new Span
                    {
                        // Both format arguments are empty strings, so this span keeps only the
                        // text around the placeholders; the two linked phrases follow as separate
                        // coloured, underlined spans.
                        Text = string.Format(Lang._31_ValidationLabelTermsAndConditionsContainingHyperlink, "", ""),
                    },

                    new Span
                    {
                        Text = Lang._32_SPAN_TermsAndConditions,
                        ForegroundColor = (Color)Application.Current.Resources["PrimaryColor"],
                        TextDecorations = TextDecorations.Underline
                    },

                    new Span
                    {
                        Text = " ",
                    },

                    new Span
                    {
                        Text = Lang._33_SPAN_PrivacyPolicy,
                        ForegroundColor = (Color)Application.Current.Resources["PrimaryColor"],
                        TextDecorations = TextDecorations.Underline
                    }
                }
            };

            // Any exception here is swallowed, so the keyboard tweak can never stop the page from
            // being built.
            try
            {
                // Capitalization is turned off on iOS, or when Lang.CurrentCIC is "FR".
                if ((Device.RuntimePlatform == Device.iOS || Lang.CurrentCIC == "FR") && EmailEntry != null)
                {
                    EmailEntry.Keyboard = Keyboard.Create(KeyboardFlags.CapitalizeNone);
                }
            }
            catch { }
        }

        public bool IsHuaweiDevice
        {
            // Reads false and ignores writes while no view model is attached.
            get => (VM is null) ? false : VM.IsHuaweiDevice;
            set { if (VM != null) VM.IsHuaweiDevice = value; }
        }

        public override Grid VisualRoot => PageGrid;
        public override Grid Navbar => NavigationBar;
        public override DataTemplate MenuIconDataTemplate => null;
        public override string PageTitle => Lang._8_LOGINTITLE;
        public override bool UseDynamicActivityIndicator => true;

        public override async void WillDisappear()
        {
            if (VM is null || !VM.IsHuaweiDevice)
                return;

            if (App.Accounts != null && App.Accounts.Any())
            {
                await VM.HuaweiAccountKitService.SilentLogIn();
                await VM.HuaweiAccountKitService.CancelAuthorization();
                await VM.HuaweiAccountKitService.SilentLogOut();
                await VM.HuaweiAccountKitService.CurrentUser();
            }

            // Polls every 10 ms with no timeout; the loop only ends once App.Accounts becomes null
            // or empty.
            while (App.Accounts != null && App.Accounts.Any())
            {
                await Task.Delay(10);
            }

            await VM.HuaweiAccountKitService.SilentLogIn();

            // Accounts created by the silent login just above are logged out again.
            if (App.Accounts != null && App.Accounts.Any())
            {
                await VM.HuaweiAccountKitService.SilentLogOut();
            }
        }
    }
}
