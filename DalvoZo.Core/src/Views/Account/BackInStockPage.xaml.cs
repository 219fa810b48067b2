/*
 * Wires the page's XAML to its view model, then relays each checkbox property change to the view
 * model's CheckAll on the main thread.
 */
using DalvoZo.Core.ViewModels.Account;
using System.ComponentModel;
using Xamarin.Forms.Xaml;

namespace DalvoZo.Core.Views.Account
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public sealed partial class BackInStockPage : BaseContentPage<BackInStockPageViewModel>
    {
        public BackInStockPage()
        {
            InitializeComponent();

            ResolveStatusBarHeight();
        }

        private void CheckBoxPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (BindingContext is BackInStockPageViewModel viewModel)
            {
                // CheckAll is queued to the main thread rather than called inline.
                Xamarin.Forms.Device.BeginInvokeOnMainThread(viewModel.CheckAll);
            }
        }
    }
}
