/*
 * Builds the product comparison page in code: a navigation bar above a scroll view that shows only
 * when the compared product list has items, with scrolling product columns beside a header column.
 */
using DalvoZo.Core.Domain;
using DalvoZo.Core.ViewModels.Products;
using Xamarin.CommunityToolkit.Converters;
using Xamarin.CommunityToolkit.Effects;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;

namespace DalvoZo.Core.Views.Products
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public sealed partial class CompareProductsPage : BaseContentPage<CompareProductsPageViewModel>
    {
        #region Ctors

        public CompareProductsPage()
        {
            InitializeComponent();
        }

        #endregion

        #region Methods

        /// <summary>
        /// Both columns share one grid cell, with the header column added last so it draws on top.
        /// The 132 left padding on the product row keeps products clear of that 120-wide column.
        /// </summary>
        private void InitializeComponent()
        {
            var currencyPositionToBoolConverter = new EnumToBoolConverter();
            currencyPositionToBoolConverter.TrueValues.Add(CurrencyPosition.End);
            currencyPositionToBoolConverter.TrueValues.Add(CurrencyPosition.End);

            var currencyPositionToFalseConverter = new EnumToBoolConverter();
            currencyPositionToFalseConverter.TrueValues.Add(CurrencyPosition.End);
            currencyPositionToFalseConverter.TrueValues.Add(CurrencyPosition.End);

            var currencyPositionToInvertedBoolConverter = new MultiConverter
            {
                currencyPositionToFalseConverter,
                new InvertedBoolConverter()
            };

            var listIsNotNullOrEmptyConverter = new ListIsNotNullOrEmptyConverter();

            Resources = new ResourceDictionary
            {
                { "CurrencyPositionToBoolConverter", currencyPositionToBoolConverter },
                { "CurrencyPositionToInvertedBoolConverter", currencyPositionToInvertedBoolConverter },
                { "InvertedBoolConverter", new InvertedBoolConverter() },
                { "ListIsNotNullOrEmptyConverter", listIsNotNullOrEmptyConverter }
            };

            Style = (Style)Application.Current.Resources["BaseContentPageStyle"];

            PageGrid = new Grid
            {
                RowDefinitions = (RowDefinitionCollection)new RowDefinitionCollectionTypeConverter().ConvertFromInvariantString("50, *"),
                RowSpacing = 0d
            };

            // Navigation bar
            NavigationBar = new Grid
            {
                ColumnDefinitions = (ColumnDefinitionCollection)new ColumnDefinitionCollectionTypeConverter().ConvertFromInvariantString("60, *, 60"),
                Style = (Style)Application.Current.Resources["ActionBarGridStyle"]
            };

            var backLabel = new Label
            {
                Style = (Style)Application.Current.Resources["ActionBarButtonLabelStyle"],
                Text = "\uF104"
            };
            backLabel.SetBinding(TouchEffect.CommandProperty, new Binding("BackCommand"));
            NavigationBar.Children.Add(backLabel);

            var titleLabel = new Label
            {
                Style = (Style)Application.Current.Resources["ActionBarLabelStyle"],
                Text = "Comparare produse"
            };
            Grid.SetColumn(titleLabel, 1);
            NavigationBar.Children.Add(titleLabel);

            PageGrid.Children.Add(NavigationBar);

            // Page content
            var pageScrollView = new ScrollView
            {
                Padding = new Thickness(0d),
                Style = (Style)Application.Current.Resources["BaseScrollViewStyle"]
            };
            Grid.SetRow(pageScrollView, 1);
            pageScrollView.SetBinding(VisualElement.IsVisibleProperty, new Binding("CompareProducts.Products", converter: listIsNotNullOrEmptyConverter));

            var contentStackLayout = new StackLayout
            {
                Padding = new Thickness(0d, 16d),
                Spacing = 6d
            };

            var contentGrid = new Grid();

            // Products
            var productsScrollView = new ScrollView
            {
                HorizontalOptions = LayoutOptions.Start,
                Orientation = ScrollOrientation.Horizontal,
                Padding = new Thickness(0d)
            };
            productsScrollView.SetDynamicResource(VisualElement.StyleProperty, "BaseScrollViewStyle");

            CompareProducts = new StackLayout
            {
                HorizontalOptions = LayoutOptions.Start,
                Orientation = StackOrientation.Horizontal,
                Padding = new Thickness(132d, 0d, 16d, 0d),
                Spacing = 6d
            };
            CompareProducts.SetBinding(BindableLayout.ItemsSourceProperty, new Binding("CompareProducts.Products"));

            var productTemplate = new DataTemplate();
            var productTemplateLoader = new CompareProductTemplate
            {
                parentValues = new object[] { productTemplate, CompareProducts, productsScrollView, contentGrid, contentStackLayout, pageScrollView, PageGrid, this },
                root = this
            };
            ((IDataTemplate)productTemplate).LoadTemplate = productTemplateLoader.LoadDataTemplate;
            BindableLayout.SetItemTemplate(CompareProducts, productTemplate);

            productsScrollView.Content = CompareProducts;
            contentGrid.Children.Add(productsScrollView);

            // Headers
            CompareProductsHeadersStackLayout = new StackLayout
            {
                HorizontalOptions = LayoutOptions.Start,
                Spacing = 6d,
                WidthRequest = 120d
            };

            var clearListButtonFrame = new Frame
            {
                CornerRadius = 13f,
                Style = (Style)Application.Current.Resources["SmallPrimaryButtonFrameStyle"]
            };

            var clearListTouchFrame = new Frame
            {
                BackgroundColor = Color.Transparent,
                Padding = new Thickness(12d, 4d),
                Style = (Style)Application.Current.Resources["ContainerFrameStyle"]
            };
            clearListTouchFrame.SetBinding(TouchEffect.CommandProperty, new Binding("ClearCompareListCommand"));
            clearListTouchFrame.SetValue(TouchEffect.NativeAnimationProperty, true);
            clearListTouchFrame.SetDynamicResource(TouchEffect.NativeAnimationColorProperty, "TransparentWhiteColor");

            var clearListLabel = new Label
            {
                FontSize = 12d,
                Style = (Style)Application.Current.Resources["SmallPrimaryButtonLabelStyle"],
                Text = "Golire listă"
            };

            clearListTouchFrame.Content = clearListLabel;
            clearListButtonFrame.Content = clearListTouchFrame;
            CompareProductsHeadersStackLayout.Children.Add(clearListButtonFrame);

            var headersContainerFrame = new Frame
            {
                Padding = new Thickness(0d, 6d),
                Style = (Style)Application.Current.Resources["ContainerFrameStyle"]
            };

            var headersInnerFrame = new Frame
            {
                BackgroundColor = Color.Transparent,
                Style = (Style)Application.Current.Resources["ContainerFrameStyle"]
            };

            var headersStackLayout = new StackLayout
            {
                Spacing = 6d
            };

            NameHeaderLabel = new Label
            {
                FontSize = 12d,
                Margin = new Thickness(16d, 4d, 16d, 0d),
                Style = (Style)Application.Current.Resources["SemiBoldLabelStyle"],
                Text = "Nume",
                VerticalTextAlignment = TextAlignment.Center
            };
            headersStackLayout.Children.Add(NameHeaderLabel);

            PriceHeaderLabel = new Label
            {
                FontSize = 12d,
                Margin = new Thickness(16d, 6d),
                Style = (Style)Application.Current.Resources["SemiBoldLabelStyle"],
                Text = "Preț",
                VerticalTextAlignment = TextAlignment.Center
            };
            headersStackLayout.Children.Add(PriceHeaderLabel);

            CompareProductsHeaders = new StackLayout
            {
                Spacing = 6d
            };
            CompareProductsHeaders.SetBinding(BindableLayout.ItemsSourceProperty, new Binding("CompareProducts.Headers"));

            var headerTemplate = new DataTemplate();
            var headerTemplateLoader = new CompareProductHeaderTemplate
            {
                parentValues = new object[] { headerTemplate, CompareProductsHeaders, headersStackLayout, headersInnerFrame, headersContainerFrame, CompareProductsHeadersStackLayout, contentGrid, contentStackLayout, pageScrollView, PageGrid, this },
                root = this
            };
            ((IDataTemplate)headerTemplate).LoadTemplate = headerTemplateLoader.LoadDataTemplate;
            BindableLayout.SetItemTemplate(CompareProductsHeaders, headerTemplate);

            headersStackLayout.Children.Add(CompareProductsHeaders);
            headersInnerFrame.Content = headersStackLayout;
            headersContainerFrame.Content = headersInnerFrame;
            CompareProductsHeadersStackLayout.Children.Add(headersContainerFrame);

            contentGrid.Children.Add(CompareProductsHeadersStackLayout);
            contentStackLayout.Children.Add(contentGrid);
            pageScrollView.Content = contentStackLayout;
            PageGrid.Children.Add(pageScrollView);

            Content = PageGrid;
        }

        #endregion
    }
}
