/*
 * Builds a product comparison screen and lines up its rows so that the header column and every
 * product column share the same heights. The constructor sets the header column's top margin from
 * the view model's frame width. OnAppearing initializes the view model, unless it is already
 * initialized and only one initialization is allowed, and then calls ResizeSpecifications. That
 * method walks the visual tree of each product column at fixed child positions. It sets
 * HeightRequest to the tallest height found for the name row, the price row and each specification
 * row.
 */
using System;
using DalvoZo.Core.ViewModels;
using DalvoZo.Core.ViewModels.Products;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DalvoZo.Core.Views.Products
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public sealed partial class CompareProductsPage : BaseContentPage<CompareProductsPageViewModel>
    {
        /// <summary>
        /// Reads the view model from BindingContext before InitializeComponent runs, so the cast
        /// relies on the binding context already holding a CompareProductsPageViewModel.
        /// </summary>
        public CompareProductsPage()
        {
            var viewModel = (CompareProductsPageViewModel)BindingContext;

            InitializeComponent();

            ResolveStatusBarHeight();

            // Pushes the header column down by the product frame width minus 24. For example, a
            // frame width of 180 gives a top margin of 156.
            CompareProductsHeadersStackLayout.Margin = new Thickness(6, viewModel.CompareProductFrameWidth - 24, 0, 0);
        }
        
        /// <summary>
        /// Async void because it overrides a lifecycle hook; the resize runs only after
        /// InitializeAsync has completed.
        /// </summary>
        protected override async void OnAppearing()
        {
            // A binding context that is not a BaseViewModel skips both initialization and
            // resizing.
            if (!(BindingContext is BaseViewModel viewModel))
            {
                return;
            }

            // Once initialized, the page re-runs initialization and resizing on later appearances
            // only when MultipleInitializations is true.
            if (viewModel.IsInitialized && !viewModel.MultipleInitializations)
            {
                return;
            }
            
            await viewModel.InitializeAsync();
            
            // Runs after InitializeAsync, so the measured heights reflect the content that
            // initialization loaded.
            ResizeSpecifications();
        }

        private void ResizeSpecifications()
        {
            // The maximum starts from the header labels' current heights, so header text taller
            // than every product's text still sets the row height.
            var nameHeight = NameHeaderLabel.Height;
            var priceHeight = PriceHeaderLabel.Height;
            
            // Each product is expected as AbsoluteLayout > Frame > Frame > StackLayout with at
            // least four children. Index 1 is the name Label, index 2 is the price StackLayout and
            // index 3 holds the specification rows. Any element that does not match this shape
            // returns from the whole method, and all later resizing is skipped.
            foreach (var compareProductElement in CompareProducts.LogicalChildren)
            {
                if (!(compareProductElement is AbsoluteLayout absoluteLayout) ||
                    absoluteLayout.LogicalChildren.Count < 1)
                {
                    return;
                }
                if (!(absoluteLayout.LogicalChildren[0] is Frame frame1) || frame1.LogicalChildren.Count < 1)
                {
                    return;
                }
                if (!(frame1.LogicalChildren[0] is Frame frame2) || frame2.LogicalChildren.Count < 1)
                {
                    return;
                }
                if (!(frame2.LogicalChildren[0] is StackLayout stackLayout) || stackLayout.LogicalChildren.Count < 4)
                {
                    return;
                }
                if (!(stackLayout.LogicalChildren[1] is Label nameLabel))
                {
                    return;
                }
                
                if (!(stackLayout.LogicalChildren[2] is StackLayout priceLayout))
                {
                    return;
                }

                // Example: header name height 20 and product name heights 30 and 45 give
                // nameHeight 45.
                nameHeight = Math.Max(nameHeight, nameLabel.Height);
                priceHeight = Math.Max(priceHeight, priceLayout.Height);
            }

            // The header labels get the shared maxima first, then the second walk applies the same
            // values to every product.
            NameHeaderLabel.HeightRequest = nameHeight;
            PriceHeaderLabel.HeightRequest = priceHeight;
            
            // Repeats the shape checks from the first pass because the pattern variables are
            // scoped to each loop.
            foreach (var compareProductElement in CompareProducts.LogicalChildren)
            {
                if (!(compareProductElement is AbsoluteLayout absoluteLayout) ||
                    absoluteLayout.LogicalChildren.Count < 1)
                {
                    return;
                }
                if (!(absoluteLayout.LogicalChildren[0] is Frame frame1) || frame1.LogicalChildren.Count < 1)
                {
                    return;
                }
                if (!(frame1.LogicalChildren[0] is Frame frame2) || frame2.LogicalChildren.Count < 1)
                {
                    return;
                }
                if (!(frame2.LogicalChildren[0] is StackLayout stackLayout) || stackLayout.LogicalChildren.Count < 4)
                {
                    return;
                }
                if (!(stackLayout.LogicalChildren[1] is Label nameLabel))
                {
                    return;
                }
                
                if (!(stackLayout.LogicalChildren[2] is StackLayout priceLayout))
                {
                    return;
                }

                nameLabel.HeightRequest = nameHeight;
                priceLayout.HeightRequest = priceHeight;
            }
            // Each header child i is a StackLayout holding two Frames, each wrapping a Label. It
            // is matched by position with the i-th row inside every product's specification
            // StackLayout.
            for (var i = 0; i < CompareProductsHeaders.LogicalChildren.Count; i++)
            {
                if (!(CompareProductsHeaders.LogicalChildren[i] is StackLayout headerStackLayout) || headerStackLayout.LogicalChildren.Count < 2)
                {
                    return;
                }
                if (!(headerStackLayout.LogicalChildren[0] is Frame headerFrame1))
                {
                    return;
                }
                if (!(headerStackLayout.LogicalChildren[1] is Frame headerFrame2) || headerFrame1.LogicalChildren.Count < 1)
                {
                    return;
                }
                if (!(headerFrame1.LogicalChildren[0] is Label headerLabel1) || headerFrame2.LogicalChildren.Count < 1)
                {
                    return;
                }
                if (!(headerFrame2.LogicalChildren[0] is Label headerLabel2))
                {
                    return;
                }

                // Example: header labels of 18 and 24, with product rows whose labels are (20, 30)
                // and (22, 16), give a final height of 30.
                var height = Math.Max(headerLabel1.Height, headerLabel2.Height);

                foreach (var compareProductElement in CompareProducts.LogicalChildren)
                {
                    if (!(compareProductElement is AbsoluteLayout absoluteLayout) ||
                        absoluteLayout.LogicalChildren.Count < 1)
                    {
                        return;
                    }
                    if (!(absoluteLayout.LogicalChildren[0] is Frame frame1) || frame1.LogicalChildren.Count < 1)
                    {
                        return;
                    }
                    if (!(frame1.LogicalChildren[0] is Frame frame2) || frame2.LogicalChildren.Count < 1)
                    {
                        return;
                    }
                    if (!(frame2.LogicalChildren[0] is StackLayout stackLayout) || stackLayout.LogicalChildren.Count < 4)
                    {
                        return;
                    }
                    // Child 3 of the product StackLayout holds one StackLayout per specification
                    // row, in the same order as the header rows.
                    if (!(stackLayout.LogicalChildren[3] is StackLayout productContainStackLayout))
                    {
                        return;
                    }
                    // Row i is read by index, so each product needs at least as many specification
                    // rows as there are header rows.
                    if (!(productContainStackLayout.LogicalChildren[i] is StackLayout specGrids) ||
                        specGrids.LogicalChildren.Count < 2)
                    {
                        return;
                    }
                    if (!(specGrids.LogicalChildren[0] is Frame specFrame1) ||
                        !(specGrids.LogicalChildren[1] is Frame specFrame2) || specFrame1.LogicalChildren.Count < 1)
                    {
                        return;
                    }
                    if (!(specFrame1.LogicalChildren[0] is Label specName) ||
                        specFrame2.LogicalChildren.Count < 1 || !(specFrame2.LogicalChildren[0] is Label specLabel))
                    {
                        return;
                    }

                    // Both the specification name and its value are measured, so the taller of the
                    // two sets the row height.
                    height = Math.Max(height, Math.Max(specName.Height, specLabel.Height));
                }

                // Only one label of the pair gets the new HeightRequest. A negative Height, which
                // Xamarin.Forms reports for an element not yet laid out, sends the request to the
                // second label instead.
                if (headerLabel1.Height >= 0)
                {
                     headerLabel1.HeightRequest = height;
                }
                else
                {
                    headerLabel2.HeightRequest = height;
                }

                // A second walk is needed because the shared height is known only after every
                // product's row i has been measured.
                foreach (var compareProductElement in CompareProducts.LogicalChildren)
                {
                    if (!(compareProductElement is AbsoluteLayout absoluteLayout) ||
                        absoluteLayout.LogicalChildren.Count < 1)
                    {
                        return;
                    }
                    if (!(absoluteLayout.LogicalChildren[0] is Frame frame1) || frame1.LogicalChildren.Count < 1)
                    {
                        return;
                    }
                    if (!(frame1.LogicalChildren[0] is Frame frame2) || frame2.LogicalChildren.Count < 1)
                    {
                        return;
                    }
                    if (!(frame2.LogicalChildren[0] is StackLayout stackLayout) || stackLayout.LogicalChildren.Count < 4)
                    {
                        return;
                    }
                    if (!(stackLayout.LogicalChildren[3] is StackLayout productContainStackLayout))
                    {
                        return;
                    }
                    if (!(productContainStackLayout.LogicalChildren[i] is StackLayout specGrids) ||
                        specGrids.LogicalChildren.Count < 2)
                    {
                        return;
                    }
                    if (!(specGrids.LogicalChildren[0] is Frame specFrame1) ||
                        !(specGrids.LogicalChildren[1] is Frame specFrame2))
                    {
                        return;
                    }
                    if (specFrame1.LogicalChildren.Count < 1 || !(specFrame1.LogicalChildren[0] is Label specName))
                    {
                        return;
                    }
                    if (specFrame2.LogicalChildren.Count < 1 || !(specFrame2.LogicalChildren[0] is Label specLabel))
                    {
                        return;
                    }

                    // Mirrors the header rule: the name label is resized when its Height is
                    // non-negative, otherwise the value label is.
                    if (specName.Height >= 0)
                    {
                        specName.HeightRequest = height;
                    }
                    else
                    {
                        specLabel.HeightRequest = height;
                    }
                }   
            }
        }
    }
}
