/*
 * Builds the add-review page and sets its view model's back command to an async handler that
 * passes the page's navigation bar to BackCommand.
 */
using System.Threading.Tasks;

using DalvoZo.Core.ViewModels.Products;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DalvoZo.Core.Views.Products
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public sealed partial class AddProductReviewPage : BaseContentPage<AddProductReviewPageViewModel>
    {
        public AddProductReviewPage()
        {
            this.InitializeComponent();

            // With allowsMultipleExecutions false, a second tap does not start another run while
            // the previous one is still pending.
            this.ViewModel.BackCommand = new Xamarin.CommunityToolkit.ObjectModel.AsyncCommand(this.OnBackCommand, allowsMultipleExecutions: false);
        }

        private async Task OnBackCommand()
        {
            await BackCommand(this.NavigationBar);
        }
    }
}
