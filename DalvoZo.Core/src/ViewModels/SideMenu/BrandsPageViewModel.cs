/*
 * Loads the manufacturer list from the catalog API, groups it by initial letter A to Z, and
 * precomputes the sizes the brands page needs for its tile grid and letter index. The constructor
 * closes the side menu and derives tile widths from the screen size. InitializeAsync then calls
 * FetchManufacturersAsync, which fills LettersManufacturersGroups and the two height properties.
 * Each group's VerticalScrollPosition is built from the previous group's, and LetterPressedAsync
 * reads that value to scroll to a letter, so letter scrolling relies on a finished fetch. Tapping
 * a manufacturer opens a products page filtered by it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using AutoMapper;
using DalvoZo.Core.ApiClient.Services.Catalog;
using DalvoZo.Core.Models.Manufacturers;
using DalvoZo.Core.Views.Common;
using DalvoZo.Core.Views.Products;
using Xamarin.CommunityToolkit.ObjectModel;
using Xamarin.Forms;

namespace DalvoZo.Core.ViewModels.SideMenu
{
    /// <inheritdoc />
    public sealed class BrandsPageViewModel : BaseViewModel
    {
        #region Fields

        private readonly ICatalogApiService catalogApiService;

        /// <summary>
        /// Width of one brand tile in scaled screen units; BrandImageWidth below uses the same
        /// split but on the physical pixel width.
        /// </summary>
        private double brandFrameWidth;
        private double brandImageWidth;
        private ObservableRangeCollection<LetterManufacturersGroupModel> lettersManufacturersGroups;
        private double lettersCollectionHeight;
        private double lettersManufacturersGroupsHeight;

        #endregion

        #region Constructors

        /// <inheritdoc />
        public BrandsPageViewModel(ICatalogApiService catalogApiService)
            : base(shimmerByDefault: true)
        {
            this.catalogApiService = catalogApiService;

            // Closes the flyout side menu as soon as this page is built.
            MainPagesContainerPage.FlyoutPage.IsPresented = false;

            // Tablets fit five tiles per row and phones three, after the constant is taken off for
            // space outside the tiles. Example: a phone 400 wide gives (400 - 106) / 3 = 98.
            BrandFrameWidth = Device.Idiom == TargetIdiom.Tablet
                              ? (Device.Info.ScaledScreenSize.Width - 138) / 5
                              : (Device.Info.ScaledScreenSize.Width - 106) / 3;
            // Multiplies the width by ScalingFactor before the constant is subtracted, so the
            // margins are taken off in physical pixels rather than scaled units.
            BrandImageWidth = Device.Idiom == TargetIdiom.Tablet
                              ? (Device.Info.ScaledScreenSize.Width * Device.Info.ScalingFactor - 138) / 5
                              : (Device.Info.ScaledScreenSize.Width * Device.Info.ScalingFactor - 106) / 3;
            // Pixel size requested from the API for manufacturer images. With a 98-wide tile and a
            // scaling factor of 3 this is 294.
            ManufacturerImageSize = Convert.ToInt32(BrandFrameWidth * Device.Info.ScalingFactor);
        }

        #endregion

        #region Properties

        private int ManufacturerImageSize { get; }

        public double LettersManufacturersGroupsHeight
        {
            get => lettersManufacturersGroupsHeight;
            set
            {
                lettersManufacturersGroupsHeight = value;
                OnPropertyChanged(nameof(LettersManufacturersGroupsHeight));
            }
        }

        public ObservableRangeCollection<LetterManufacturersGroupModel> LettersManufacturersGroups
        {
            get => lettersManufacturersGroups;
            set
            {
                lettersManufacturersGroups = value;
                OnPropertyChanged(nameof(LettersManufacturersGroups));
            }
        }

        public double BrandFrameWidth
        {
            get => brandFrameWidth;
            set
            {
                brandFrameWidth = value;
                OnPropertyChanged(nameof(BrandFrameWidth));
            }
        }

        public double BrandImageWidth
        {
            get => brandImageWidth;
            set
            {
                brandImageWidth = value;
                OnPropertyChanged(nameof(BrandImageWidth));
            }
        }

        public double LettersCollectionHeight
        {
            get => lettersCollectionHeight;
            set
            {
                lettersCollectionHeight = value;
                OnPropertyChanged(nameof(LettersCollectionHeight));
            }
        }

        #endregion

        #region Commands

        /// <summary>
        /// A new command instance is created each time this property is read.
        /// </summary>
        public IAsyncCommand<ManufacturerModel> ManufacturerCommand => new AsyncCommand<ManufacturerModel>(ManufacturerPressedAsync);

        public IAsyncCommand<LetterScrollViewModel> LetterCommand => new AsyncCommand<LetterScrollViewModel>(LetterPressedAsync);

        #endregion

        #region Overrides

        /// <inheritdoc />
        public override async Task InitializeAsync()
        {
            await base.InitializeAsync();

            await FetchManufacturersAsync();
        }

        #endregion

        #region Utility methods

        /// <summary>
        /// A null parameter does nothing. Otherwise a ProductsPage is pushed with the
        /// manufacturer's Id and Name, passing 0 as the first argument and null as the third.
        /// </summary>
        private static async Task ManufacturerPressedAsync(ManufacturerModel manufacturer)
        {
            if (manufacturer is null)
            {
                return;
            }

            await MainPagesContainerPage.PushAsync(new ProductsPage(0, manufacturer.Id, null, manufacturer.Name));
        }

        private async Task LetterPressedAsync(LetterScrollViewModel letterScrollViewModel)
        {
            if (letterScrollViewModel?.ScrollView is null)
            {
                return;
            }

            // Matches the tapped letter against the groups by string equality. A letter with no
            // manufacturers has no group, so its tap is ignored.
            LetterManufacturersGroupModel scrollGroup = LettersManufacturersGroups.FirstOrDefault(letterManufacturersGroup
                => letterManufacturersGroup.Letter == letterScrollViewModel.Letter);
            if (scrollGroup is null)
            {
                return;
            }

            // Scrolls to 14 units above the group's computed top. For the first group, which
            // starts at 16, this gives 2.
            await letterScrollViewModel.ScrollView.ScrollToAsync(0, scrollGroup.VerticalScrollPosition - 14, true);
        }

        private async Task FetchManufacturersAsync()
        {
            // The shimmer placeholder stays on until the finally block, which also runs for non-OK
            // responses and exceptions.
            IsVisibleShimmer = true;

            try
            {
                (HttpStatusCode status, var manufacturersDto) = await catalogApiService.GetManufacturersAsync(ManufacturerImageSize);
                // A non-OK status leaves the existing groups and heights as they were.
                if (status != HttpStatusCode.OK)
                {
                    return;
                }

                List<LetterManufacturersGroupModel> lettersManufacturersGroups = new List<LetterManufacturersGroupModel>();
                // Sorting by name with the default string comparer happens before bucketing, so
                // each letter's list keeps that order.
                List<ManufacturerModel> manufacturers = App.Mapper.Map<List<ManufacturerModel>>(manufacturersDto)
                                                           .OrderBy(m => m.Name) // Order by alphabetical order
                                                           .ToList();
                // Only names whose first character upper-cases to A through Z land in a group.
                // Names starting with a digit, a symbol or a letter outside that range appear in
                // no group. So do empty names, because FirstOrDefault yields the null character
                // for them.
                for (char currentLetter = 'A'; currentLetter <= 'Z'; currentLetter++)
                {
                    var letterManufacturers = new ObservableRangeCollection<ManufacturerModel>(manufacturers.Where(manufacturer
                                                                                                                       => char.ToUpperInvariant(manufacturer.Name.FirstOrDefault())
                                                                                                                       == currentLetter));
                    if (!letterManufacturers.Any())
                    {
                        continue;
                    }

                    // Counts rows at three tiles per row on phones and five otherwise. For
                    // example, 7 manufacturers on a phone give ceil(7 / 3) = 3 rows.
                    int rows = (int)Math.Ceiling(letterManufacturers.Count / (Device.Idiom == TargetIdiom.Phone ? 3d : 5d));
                    // Each row is a tile width plus 12, with 4 between rows and 4 extra at the
                    // end. Three rows of 98-wide tiles give 3 * 110 + 2 * 4 + 4 = 342.
                    lettersManufacturersGroups.Add(new LetterManufacturersGroupModel
                    {
                        Letter = currentLetter.ToString(),
                        ManufacturersCollectionHeight = rows * (BrandFrameWidth + 12) + (rows - 1) * 4 + 4,
                        LetterManufacturers = new ObservableRangeCollection<ManufacturerModel>(letterManufacturers)
                    });

                    // Groups are stacked vertically: the first starts at 16 and each later one
                    // starts 72 below the end of the one before. With a first group 342 high, the
                    // second starts at 16 + 342 + 72 = 430.
                    switch (lettersManufacturersGroups.Count)
                    {
                        case > 1:
                        {
                            lettersManufacturersGroups.Last().VerticalScrollPosition =
                                lettersManufacturersGroups[^2].VerticalScrollPosition + lettersManufacturersGroups[^2].ManufacturersCollectionHeight + 72;
                            break;
                        }
                        case 1:
                        {
                            lettersManufacturersGroups[0].VerticalScrollPosition = 16;
                            break;
                        }
                    }
                }

                // The finished list replaces the collection in one assignment, so the view
                // receives a single property change.
                LettersManufacturersGroups = new ObservableRangeCollection<LetterManufacturersGroupModel>(lettersManufacturersGroups);
                LetterManufacturersGroupModel lastLetterManufacturerGroup = LettersManufacturersGroups.LastOrDefault();
                // The total content height is the last group's bottom plus 60. It is 0 when no
                // name maps to a letter.
                LettersManufacturersGroupsHeight = lastLetterManufacturerGroup is null
                                                   ? 0
                                                   : lastLetterManufacturerGroup.VerticalScrollPosition + lastLetterManufacturerGroup.ManufacturersCollectionHeight + 60;
                // The letter index gets 24 units for each letter that has manufacturers.
                LettersCollectionHeight = LettersManufacturersGroups.Count * 24;
            }
            catch
            {
                // ignored
            }
            finally
            {
                IsVisibleShimmer = false;
            }
        }

        #endregion
    }
}
