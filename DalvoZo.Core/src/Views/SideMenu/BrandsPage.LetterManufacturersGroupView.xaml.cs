/*
 * Builds, in code, the view for one letter group on the brands page: a rounded square showing the
 * group's letter, stacked above a grid of that letter's manufacturers. Each element binds by path
 * alone, so all values come from the binding context the group view receives, expected to be a
 * LetterManufacturersGroupModel. Grid cells are built by CreateManufacturerView. Styles and the
 * converter are looked up through FindResource, which checks the page's resources before the
 * application's.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using DalvoZo.Core.Controls;
using DalvoZo.Core.Models.Manufacturers;
using DalvoZo.Core.ViewModels.SideMenu;

namespace DalvoZo.Core.Views.SideMenu
{
    public sealed partial class BrandsPage : BaseContentPage<BrandsPageViewModel>
    {
        private View CreateLetterManufacturersGroupView()
        {
            var letterLabel = new Label
            {
                HorizontalOptions = LayoutOptions.Center,
                Style = (Style)FindResource("TitleLabelStyle"),
                VerticalOptions = LayoutOptions.Center
            };
            letterLabel.SetBinding(Label.TextProperty, nameof(LetterManufacturersGroupModel.Letter));
            // A dynamic resource, so the text colour follows later changes to "WhiteColor" instead
            // of being fixed at creation.
            letterLabel.SetDynamicResource(Label.TextColorProperty, "WhiteColor");

            var letterFrame = new Frame
            {
                CornerRadius = 8,
                HeightRequest = 50,
                HorizontalOptions = LayoutOptions.Start,
                Margin = new Thickness(16, 18, 0, 2),
                Style = (Style)FindResource("ContainerFrameStyle"),
                WidthRequest = 50,
                Content = letterLabel
            };
            letterFrame.SetDynamicResource(VisualElement.BackgroundColorProperty, "PrimaryColor");

            var manufacturersCollection = new CustomCollectionView
            {
                Margin = new Thickness(16, -2),
                ItemsLayout = new GridItemsLayout(ItemsLayoutOrientation.Vertical)
                {
                    HorizontalItemSpacing = 4,
                    VerticalItemSpacing = 0,
                    Span = Device.Idiom == TargetIdiom.Tablet ? 5 : 3
                },
                ItemTemplate = new DataTemplate(CreateManufacturerView)
            };
            // OneTime reads the height when the binding context is set and ignores later change
            // notifications for ManufacturersCollectionHeight.
            manufacturersCollection.SetBinding(
                VisualElement.HeightRequestProperty,
                nameof(LetterManufacturersGroupModel.ManufacturersCollectionHeight),
                BindingMode.OneTime);
            manufacturersCollection.SetBinding(
                VisualElement.IsVisibleProperty,
                nameof(LetterManufacturersGroupModel.LetterManufacturers),
                converter: (IValueConverter)FindResource("ListIsNotNullOrEmptyConverter"));
            manufacturersCollection.SetBinding(
                ItemsView.ItemsSourceProperty,
                nameof(LetterManufacturersGroupModel.LetterManufacturers));

            var groupLayout = new StackLayout
            {
                Spacing = 6
            };
            groupLayout.Children.Add(letterFrame);
            groupLayout.Children.Add(manufacturersCollection);

            return groupLayout;
        }

        private object FindResource(string key)
        {
            // Page-level resources win; if the page has none or lacks the key, the application
            // dictionary is used, and its indexer throws KeyNotFoundException when the key exists
            // nowhere.
            if (Resources != null && Resources.TryGetValue(key, out var value))
                return value;

            return Application.Current.Resources[key];
        }
    }
}
