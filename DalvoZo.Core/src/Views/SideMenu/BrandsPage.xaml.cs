/*
 * Fades the alphabetical brand list between per-letter and per-manufacturer views depending on
 * which letter groups are visible. Both OnAppearing, with scroll offset zero, and the scroll
 * handler, with the live offset, run the same pass. Each pass marks every group's IsOnScreen from
 * its stored scroll position and height, resizes and moves the OnScreenLettersManufacturers
 * indicator to cover the visible letters, and cross-fades each group's two frames. Every animation
 * lasts 250 ms with CubicOut easing and is awaited together.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using DalvoZo.Core.Helpers;
using DalvoZo.Core.Models.Manufacturers;
using DalvoZo.Core.ViewModels;
using DalvoZo.Core.ViewModels.SideMenu;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using Xamarin.Forms.Xaml;

namespace DalvoZo.Core.Views.SideMenu
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public sealed partial class BrandsPage : BaseContentPage<BrandsPageViewModel>
    {
        public BrandsPage()
        {
            InitializeComponent();
            // Called before App.StatusBarHeight is read on the next line.
            ResolveStatusBarHeight();
            // For example, a 800 dp screen with a 20 dp status bar gives 730 dp of usable height.
            ScreenHeight = Device.Info.ScaledScreenSize.Height - App.StatusBarHeight - 50; // 50 (dp) is [Tab Height]
        }

        /// <summary>
        /// Computed once in the constructor and used as the visible window height in both
        /// visibility passes.
        /// </summary>
        private double ScreenHeight { get; }

        /// <summary>
        /// Runs the visibility pass once the view model is initialized, with the scroll offset
        /// assumed to be zero.
        /// </summary>
        protected override async void OnAppearing()
        {
            BaseViewModel viewModel = BindingContext as BaseViewModel;
            if (viewModel == null)
            {
                return;
            }
            // An initialized view model returns here unless it allows repeated initialization, so
            // re-appearing does not re-run the animations.
            if (viewModel.IsInitialized && !viewModel.MultipleInitializations)
            {
                return;
            }

            // Awaited first so that the groups' positions and heights are in place before they are
            // read below.
            await viewModel.InitializeAsync();

            double currentAbsoluteScrollPosition = 0;
            double currentAbsoluteEndPosition = currentAbsoluteScrollPosition + ScreenHeight;
            BrandsPageViewModel brandsPageViewModel = (BrandsPageViewModel) BindingContext;

            foreach (LetterManufacturersGroupModel letterManufacturersGroupModel in brandsPageViewModel.LettersManufacturersGroups)
            {
                // A group counts as visible when its top, offset by 60 plus half of
                // BrandFrameWidth + 12, lies above the window's end and its bottom, offset the
                // same way, lies below the window's start. With BrandFrameWidth 88, a group at 0
                // with height 400 spans 110 to 410, so scroll 0 with height 700 marks it visible,
                // but scroll 500 does not.
                letterManufacturersGroupModel.IsOnScreen = currentAbsoluteScrollPosition <= letterManufacturersGroupModel.VerticalScrollPosition + letterManufacturersGroupModel.ManufacturersCollectionHeight + 60 - (brandsPageViewModel.BrandFrameWidth + 12) / 2 &&
                                                          letterManufacturersGroupModel.VerticalScrollPosition + 60 + (brandsPageViewModel.BrandFrameWidth + 12) / 2 <= currentAbsoluteEndPosition;
            }

            // The indicator's offset and height are both 24 per letter. If groups 2 to 4 are
            // visible, it moves to 48 and grows to 72. With no visible group the count is 0 and
            // the height collapses to 0.
            int onScreenLetterIndex = brandsPageViewModel.LettersManufacturersGroups.IndexOf(brandsPageViewModel.LettersManufacturersGroups.FirstOrDefault(lettersManufacturersGroup => lettersManufacturersGroup.IsOnScreen));
            int onScreenLettersCount = brandsPageViewModel.LettersManufacturersGroups.Count(lettersManufacturersGroup => lettersManufacturersGroup.IsOnScreen);

            List<Task> animationTasks = new List<Task> {
                OnScreenLettersManufacturers.HeightToAsync(onScreenLettersCount * 24, 250, Easing.CubicOut),
                OnScreenLettersManufacturers.TranslateTo(0, onScreenLetterIndex * 24, 250, Easing.CubicOut)
                };
            // Child i is paired with group i, so the collection view's children must follow the
            // order of LettersManufacturersGroups. Children not shaped as a Frame holding a Grid
            // with two Frames are skipped.
            for (int i = 0; i < LettersCollectionView.LogicalChildren.Count; i++)
            {
                if (LettersCollectionView.LogicalChildren[i] is Frame letterManufacturerHolder &&
                    letterManufacturerHolder.LogicalChildren[0] is Grid letterManufacturerContentGrid &&
                    letterManufacturerContentGrid.LogicalChildren[0] is Frame lettersCollectionContent &&
                    letterManufacturerContentGrid.LogicalChildren[1] is Frame manufacturersCollectionContent)
                {
                    // Visible groups show the manufacturers frame and hide the letter frame.
                    // Hidden groups get the reverse. A fade is queued only when the opacity is not
                    // already at its target, so settled frames are not re-animated.
                    if (brandsPageViewModel.LettersManufacturersGroups[i].IsOnScreen)
                    {
                        if (lettersCollectionContent.Opacity > 0)
                        {
                            animationTasks.Add(lettersCollectionContent.FadeTo(0, 250, Easing.CubicOut));
                        }
                        if (manufacturersCollectionContent.Opacity < 1)
                        {
                            animationTasks.Add(manufacturersCollectionContent.FadeTo(1, 250, Easing.CubicOut));
                        }
                    }
                    else
                    {
                        if (lettersCollectionContent.Opacity < 1)
                        {
                            animationTasks.Add(lettersCollectionContent.FadeTo(1, 250, Easing.CubicOut));
                        }
                        if (manufacturersCollectionContent.Opacity > 0)
                        {
                            animationTasks.Add(manufacturersCollectionContent.FadeTo(0, 250, Easing.CubicOut));
                        }
                    }
                }
            }
            // The method finishes only after the indicator and every queued fade have completed.
            await Task.WhenAll(animationTasks);
        }

        /// <summary>
        /// Handles scroll events and repeats the OnAppearing pass using the event's vertical
        /// offset.
        /// </summary>
        private async void ScrollViewScrolledAsync(object sender, ScrolledEventArgs scrolledEventArgs)
        {
            double currentAbsoluteScrollPosition = scrolledEventArgs.ScrollY;
            // The window covers the ScreenHeight units starting at ScrollY and decides which
            // groups count as visible.
            double currentAbsoluteEndPosition = currentAbsoluteScrollPosition + ScreenHeight;
            BrandsPageViewModel brandsPageViewModel = (BrandsPageViewModel) BindingContext;

            foreach (LetterManufacturersGroupModel letterManufacturersGroupModel in brandsPageViewModel.LettersManufacturersGroups)
            {
                // Same visibility test as in OnAppearing.
                letterManufacturersGroupModel.IsOnScreen = currentAbsoluteScrollPosition <= letterManufacturersGroupModel.VerticalScrollPosition + letterManufacturersGroupModel.ManufacturersCollectionHeight + 60 - (brandsPageViewModel.BrandFrameWidth + 12) / 2 && 
                                                          letterManufacturersGroupModel.VerticalScrollPosition + 60 + (brandsPageViewModel.BrandFrameWidth + 12) / 2 <= currentAbsoluteEndPosition;
            }

            // Index of the first visible group and number of visible groups, which position and
            // size the indicator.
            int onScreenLetterIndex = brandsPageViewModel.LettersManufacturersGroups.IndexOf(brandsPageViewModel.LettersManufacturersGroups.FirstOrDefault(lettersManufacturersGroup => lettersManufacturersGroup.IsOnScreen));
            int onScreenLettersCount = brandsPageViewModel.LettersManufacturersGroups.Count(lettersManufacturersGroup => lettersManufacturersGroup.IsOnScreen);

            List<Task> animationTasks = new List<Task> {
                OnScreenLettersManufacturers.HeightToAsync(onScreenLettersCount * 24, 250, Easing.CubicOut),
                OnScreenLettersManufacturers.TranslateTo(0, onScreenLetterIndex * 24, 250, Easing.CubicOut)
                };
            // Same child-to-group pairing and conditional cross-fade as in OnAppearing.
            for (int i = 0; i < LettersCollectionView.LogicalChildren.Count; i++)
            {
                if (LettersCollectionView.LogicalChildren[i] is Frame letterManufacturerHolder &&
                    letterManufacturerHolder.LogicalChildren[0] is Grid letterManufacturerContentGrid &&
                    letterManufacturerContentGrid.LogicalChildren[0] is Frame lettersCollectionContent &&
                    letterManufacturerContentGrid.LogicalChildren[1] is Frame manufacturersCollectionContent)
                {
                    if (brandsPageViewModel.LettersManufacturersGroups[i].IsOnScreen)
                    {
                        if (lettersCollectionContent.Opacity > 0)
                        {
                            animationTasks.Add(lettersCollectionContent.FadeTo(0, 250, Easing.CubicOut));
                        }
                        if (manufacturersCollectionContent.Opacity < 1)
                        {
                            animationTasks.Add(manufacturersCollectionContent.FadeTo(1, 250, Easing.CubicOut));
                        }
                    }
                    else
                    {
                        if (lettersCollectionContent.Opacity < 1)
                        {
                            animationTasks.Add(lettersCollectionContent.FadeTo(1, 250, Easing.CubicOut));
                        }
                        if (manufacturersCollectionContent.Opacity > 0)
                        {
                            animationTasks.Add(manufacturersCollectionContent.FadeTo(0, 250, Easing.CubicOut));
                        }
                    }
                }
            }
            // Waits for the indicator move and all fades started by this scroll event.
            await Task.WhenAll(animationTasks);
        }
    }
}
