/*
 * Shows the products in the compare list kept by CompareProductsHelper and lets the user open,
 * remove or clear them. The constructor loads the list and sizes each product frame from the
 * screen width. On its first run, InitializeAsync reads the currency text and position from
 * SecureStorage. On later runs, it reloads the list and leaves the page if the list is empty.
 * Removing a product either pops the page or swaps in a fresh CompareProductsPage, while clearing
 * empties the helper's list and pops.
 */
using DalvoZo.Core.Domain;
using DalvoZo.Core.Helpers;
using DalvoZo.Core.Models.Products;
using DalvoZo.Core.Views.Common;
using DalvoZo.Core.Views.Products;
using System;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.CommunityToolkit.ObjectModel;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace DalvoZo.Core.ViewModels.Products
{
    public sealed class CompareProductsPageViewModel : BaseViewModel
    {
        #region Private Members

        private CompareProductsModel compareProducts;
        private string currency;
        private CurrencyPosition currencyPosition;
        private double compareProductFrameWidth;

        #endregion

        #region Constructors

        public CompareProductsPageViewModel() : base(false)
        {
            MultipleInitializations = true;
            CompareProducts = CompareProductsHelper.GetCompareProductsModel();
            // The scaled screen width, minus a fixed amount, is divided by 2.5 on tablets and by
            // 1.5 on phones. For example, a phone 360 wide gives (360 - 138) / 1.5 = 148, and a
            // tablet 800 wide gives (800 - 144) / 2.5 = 262.4.
            CompareProductFrameWidth = Device.Idiom == TargetIdiom.Tablet ? (Device.Info.ScaledScreenSize.Width - 144) / 2.5 : (Device.Info.ScaledScreenSize.Width - 138) / 1.5;
        }

        #endregion

        #region Public Properties

        public double CompareProductFrameWidth
        {
            get => compareProductFrameWidth;
            set
            {
                compareProductFrameWidth = value;
                OnPropertyChanged(nameof(CompareProductFrameWidth));
            }
        }

        /// <summary>
        /// Gets or sets list of products in comparison.
        /// </summary>
        public CompareProductsModel CompareProducts
        {
            get => compareProducts;
            set
            {
                compareProducts = value;
                OnPropertyChanged(nameof(CompareProducts));
            }
        }

        public string Currency
        {
            get => currency;
            set
            {
                currency = value;
                OnPropertyChanged(nameof(Currency));
            }
        }

        public CurrencyPosition CurrencyPosition
        {
            get => currencyPosition;
            set
            {
                currencyPosition = value;
                OnPropertyChanged(nameof(CurrencyPosition));
            }
        }

        #endregion

        #region Commands

        public IAsyncCommand ClearCompareListCommand => new AsyncCommand(ClearCompareListPressedAsync);
        public IAsyncCommand<CompareProductModel> RemoveProductFromCompareListCommand => new AsyncCommand<CompareProductModel>(RemoveProductFromCompareListPressedAsync);
        public IAsyncCommand<CompareProductModel> ProductCommand => new AsyncCommand<CompareProductModel>(ProductPressedAsync);

        #endregion

        #region Initialization just before page appears

        public override async Task InitializeAsync()
        {
            // On repeat runs only the list is refreshed and an empty list pops the page. The
            // currency values are read once, on the first run.
            if (IsInitialized)
            {
                CompareProducts = CompareProductsHelper.GetCompareProductsModel();

                if (CompareProducts.Products.Count == 0)
                    await MainPagesContainerPage.PopAsync();

                return;
            }

            Currency = await SecureStorage.GetAsync(Defaults.CurrencyKey);
            // Convert.ToInt32 returns 0 for a null string, so a missing key gives the
            // CurrencyPosition value 0.
            CurrencyPosition = (CurrencyPosition)Convert.ToInt32(await SecureStorage.GetAsync(Defaults.CurrencyPositionKey));
            await base.InitializeAsync();
        }

        #endregion

        #region Commands Methods

        private static async Task ClearCompareListPressedAsync()
        {
            CompareProductsHelper.ClearProducts();
            await MainPagesContainerPage.PopAsync();
        }

        private async Task RemoveProductFromCompareListPressedAsync(CompareProductModel product)
        {
            if (product == null) return;

            CompareProductsHelper.RemoveProduct(product);

            // The count is read from the model this view model holds, after the helper has removed
            // the product. Exactly one product left pops the page, more than one rebuilds it, and
            // zero does nothing here.
            var productsCount = CompareProducts.Products.Count;
            if (productsCount == 1)
            {
                await MainPagesContainerPage.PopAsync();
            }
            else if (productsCount > 1)
            {
                // The current top page is captured before the push. That lets the new
                // CompareProductsPage be pushed without animation and the old page then removed
                // beneath it, reloading the list in place.
                var oldPage = MainPagesContainerPage.MainNavigation.NavigationStack.Last();
                await MainPagesContainerPage.PushAsync(new CompareProductsPage(), false);
                await MainPagesContainerPage.RemovePageAsync(oldPage);
            }
        }

        private static async Task ProductPressedAsync(CompareProductModel product)
        {
            if (product == null) return;

            // Opens the details page for the compare entry's Id, with animation.
            await MainPagesContainerPage.PushAsync(new ProductDetailsPage(product.Id), true);
        }

        #endregion
    }
}
