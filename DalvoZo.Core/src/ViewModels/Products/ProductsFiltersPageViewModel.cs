/*
 * Lets the user pick catalog filters and keeps them in step with the server. Each pick goes
 * through FilterItemPressedAsync, which flips the item's Selected flag and calls
 * FetchProductsAsync. FetchProductsAsync sends the whole FilterGroupModel to the SevenSpikes
 * filtered-products endpoint and merges the filter state returned as JSON back into that same
 * model, recolouring each item by its state. Leaving the page with Back or Apply raises
 * ProductsFilterChangedEvent carrying the shared CatalogProductsCommand, but only if some pick
 * actually changed a filter. FilterGroupModel and the category, manufacturer and keyword
 * properties must be set before any filter is pressed, since the fetch reads all of them.
 */
using System;
using System.Threading.Tasks;
using System.Linq;
using System.ComponentModel;
using DalvoZo.Core.ApiClient.Services.SevenSpikes;
using DalvoZo.Core.Models.SevenSpikes;
using Xamarin.CommunityToolkit.ObjectModel;
using Xamarin.CommunityToolkit.UI.Views;
using Xamarin.Forms;
using DalvoZo.Core.ApiClient.Dtos.SevenSpikes;
using DalvoZo.Core.ApiClient.Dtos;
using DalvoZo.Core.ApiClient.Dtos.Catalog;
using DalvoZo.Core.ApiClient.Domain.AjaxFilter;
using System.Text.Json;
using DalvoZo.Core.Views.Common;
using AutoMapper;

namespace DalvoZo.Core.ViewModels.Products
{
    /// <summary>
    /// Sealed view model whose filter state lives in FilterGroupModel and is changed in place, so
    /// views bound to its items see server updates without a new model being assigned.
    /// </summary>
    public sealed class ProductsFiltersPageViewModel : BaseViewModel
    {
        /// <summary>
        /// Only used to request filtered products, which yields the refreshed filter state.
        /// </summary>
        readonly ISevenSpikesApiService sevenSpikesApiService;

        /// <summary>
        /// Sent as both CategoryId and SearchCategoryId on every fetch.
        /// </summary>
        public int CurrentCategoryId { get; set; }
        /// <summary>
        /// Sent as both ManufacturerId and SearchManufacturerId on every fetch.
        /// </summary>
        public int CurrentManufacturerId { get; set; }
        public string SearchKeyWord { get; set; }
        /// <summary>
        /// Created once in the constructor with a page size of 20. The same instance is passed to
        /// subscribers when filters change, and its OrderBy and PageSize go into each fetch.
        /// </summary>
        CatalogProductsCommandDto CatalogProductsCommand { get; }

        /// <summary>
        /// Raised with AddingNewEventArgs whose NewObject is CatalogProductsCommand. It is invoked
        /// with no null check, so a subscriber must be attached before Back or Apply runs after a
        /// filter change.
        /// </summary>
        public EventHandler ProductsFilterChangedEvent { get; set; }

        Color _mainColor;
        public Color MainColor
        {
            get
            {
                return _mainColor;
            }
            set
            {
                _mainColor = value;

                OnPropertyChanged(nameof(MainColor));
            }
        }

        Color _secondColor;
        /// <summary>
        /// Colour given to filter items whose state is Unchecked or Checked, meaning items the user
        /// can still toggle; every other state gets the Gray14 resource instead.
        /// </summary>
        public Color SecondColor
        {
            get
            {
                return _secondColor;
            }
            set
            {
                _secondColor = value;

                OnPropertyChanged(nameof(SecondColor));
            }
        }

        Color _fontColor;
        public Color FontColor
        {
            get
            {
                return _fontColor;
            }
            set
            {
                _fontColor = value;

                OnPropertyChanged(nameof(FontColor));
            }
        }

        FilterGroupModel _filterGroupModel;
        /// <summary>
        /// Holds the groups of price, attribute, in-stock, manufacturer, on-sale, specification and
        /// vendor filters. FetchProductsAsync both reads it to build the request and writes the
        /// server's answer back into it.
        /// </summary>
        public FilterGroupModel FilterGroupModel
        {
            get { return _filterGroupModel; }
            set
            {
                _filterGroupModel = value;

                OnPropertyChanged(nameof(FilterGroupModel));
            }
        }

        bool enableManufacturers;
        public bool EnableManufacturers
        {
            get
            {
                return enableManufacturers;
            }
            set
            {
                enableManufacturers = value;

                OnPropertyChanged(nameof(EnableManufacturers));
            }
        }

        /// <summary>
        /// Set to true once any press changes a filter and never reset here, so it decides whether
        /// leaving the page notifies subscribers.
        /// </summary>
        bool IsChangedFilters { get; set; }

        /// <summary>
        /// These expression-bodied properties build a new command object each time they are read.
        /// </summary>
        public IAsyncCommand BackCommand => new AsyncCommand(BackPressedAsync);
        public IAsyncCommand ApplyFiltersCommand => new AsyncCommand(ApplyFiltersPressedAsync);
        public IAsyncCommand<Expander> ToggleExpanderVisibilityCommand => new AsyncCommand<Expander>(ToggleExpanderVisibilityPressedAsync);

        public IAsyncCommand FilterChangedCommand => new AsyncCommand(FilterChangedAsync);

        public ProductsFiltersPageViewModel(ISevenSpikesApiService sevenSpikesApiService) : base(true)
        {
            this.sevenSpikesApiService = sevenSpikesApiService;

            // A page size of 20 is the only value set on the command; OrderBy keeps its default
            // unless something else sets it.
            CatalogProductsCommand = new CatalogProductsCommandDto { PageSize = 20 };

        }

        /// <summary>
        /// Notifies subscribers before running the base back navigation, so they receive the
        /// changed command even when the user backs out instead of pressing Apply.
        /// </summary>
        public override async Task BackPressedAsync()
        {
            if (IsChangedFilters)
            {
                AddingNewEventArgs eventArg = new AddingNewEventArgs()
                {
                    NewObject = CatalogProductsCommand,
                };

                ProductsFilterChangedEvent.Invoke(this, eventArg);
            }

            await base.BackPressedAsync();
        }

        /// <summary>
        /// Same notification as BackPressedAsync, but it leaves by popping MainPagesContainerPage
        /// rather than by the base back behaviour.
        /// </summary>
        async Task ApplyFiltersPressedAsync()
        {
            if (IsChangedFilters)
            {
                AddingNewEventArgs eventArg = new AddingNewEventArgs()
                {
                    NewObject = CatalogProductsCommand,
                };

                ProductsFilterChangedEvent.Invoke(this, eventArg);
            }

            await MainPagesContainerPage.PopAsync();
        }

        /// <summary>
        /// Runs synchronously and returns an already-finished task. A null expander is ignored,
        /// otherwise its IsExpanded flag is inverted.
        /// </summary>
        static Task ToggleExpanderVisibilityPressedAsync(Expander expander)
        {
            if (expander == null)
                return Task.CompletedTask;

            expander.IsExpanded = !expander.IsExpanded;

            return Task.CompletedTask;
        }

        /// <summary>
        /// Routes a price range change through the price case of FilterItemPressedAsync. That case
        /// ignores isSelected, so passing false still triggers a fetch.
        /// </summary>
        async Task FilterChangedAsync()
        {
            await FilterItemPressedAsync(FilterGroupModel.PriceRangeFilter, false);
        }

        /// <summary>
        /// Sends the current filters to the server and merges the returned state back in. Filters
        /// arrive as JSON strings, one per kind, and an empty or null string leaves that kind
        /// unchanged. For list-like kinds, items matched by id are updated, unknown items and
        /// groups are appended, and items the server omits stay as they are.
        /// </summary>
        async Task FetchProductsAsync(BasePageableModelDto catalogProductsCommandDto, int subcategoryId, int manufacturerId)
        {
            try
            {
                IsBusy = true;

                // Each part of FilterGroupModel is mapped to its DTO by the app's AutoMapper
                // instance. Paging starts at page 0, and the trailing 300 is passed straight to
                // the service.
                var resultResponse = await sevenSpikesApiService.GetFilteredProductsAsync(new FilteredProductsModelDto()
                {
                    Keyword = SearchKeyWord,
                    Orderby = CatalogProductsCommand.OrderBy,
                    CategoryId = subcategoryId,
                    ManufacturerId = manufacturerId,
                    QueryString = string.Empty,
                    SearchCategoryId = subcategoryId,
                    SearchManufacturerId = manufacturerId,
                    Pagesize = catalogProductsCommandDto.PageSize,
                    PageNumber = 0,
                    PriceRangeFilterModel7Spikes = App.Mapper.Map<PriceRangeFilterModel7SpikesDto>(FilterGroupModel.PriceRangeFilter),
                    AttributeFiltersModel7Spikes = App.Mapper.Map<AttributeFilterModel7SpikesDto>(FilterGroupModel.AttributeFilter),
                    InStockFilterModel =  App.Mapper.Map<InStockFilterModel7SpikesDto>(FilterGroupModel.InStockFilter),
                    ManufacturerFiltersModel7Spikes = App.Mapper.Map<ManufacturerFilterModel7SpikesDto>(FilterGroupModel.ManufacturerFilter),
                    OnSaleFilterModel = App.Mapper.Map<OnSaleFilterModel7SpikesDto>(FilterGroupModel.OnSaleFilter),
                    SpecificationFiltersModel7Spikes = App.Mapper.Map<SpecificationFilterModel7SpikesDto>(FilterGroupModel.SpecificationFilter),
                    VendorFiltersModel7Spikes = App.Mapper.Map<VendorFilterModel7SpikesDto>(FilterGroupModel.VendorFilter),
                    ShouldNotStartFromFirstPage = true
                }, 300);

                // Only the second tuple element, the products model carrying the filter JSON, is
                // used; the first is ignored.
                ProductsModelDto productsModelDto = resultResponse.Item2;

                if (!string.IsNullOrEmpty(productsModelDto.AttributeFilterModel7SpikesJson))
                {
                    AttributeFilterModel7SpikesModel attributeFilterModel7SpikesModel = JsonSerializer.Deserialize<AttributeFilterModel7SpikesModel>(productsModelDto.AttributeFilterModel7SpikesJson);

                    if (attributeFilterModel7SpikesModel != null)
                    {
                        foreach (AttributeFilterGroupModel attributeFilterGroupModel in attributeFilterModel7SpikesModel.AttributeFilterGroups)
                        {
                            // Attribute groups are matched by Id, and items inside them by
                            // ValueId, not by Id.
                            AttributeFilterGroupModel filterGroup = FilterGroupModel.AttributeFilter.AttributeFilterGroups.FirstOrDefault(afg => afg.Id == attributeFilterGroupModel.Id);

                            if (filterGroup != null)
                            {
                                foreach (AttributeFilterItemModel filterItem in attributeFilterGroupModel.FilterItems)
                                {
                                    var filter = filterGroup.FilterItems.FirstOrDefault(fi => fi.ValueId == filterItem.ValueId);

                                    if (filter != null)
                                    {
                                        // Selected and state are copied from the server as given;
                                        // only the colour is derived locally.
                                        filter.Selected = filterItem.Selected;
                                        filter.FilterItemState = filterItem.FilterItemState;
                                        // For example, a state of CheckedDisabled is neither
                                        // Unchecked nor Checked, so the item is painted with the
                                        // Gray14 resource.
                                        filter.Color = filter.FilterItemState is FilterItemState.Unchecked or FilterItemState.Checked ? SecondColor : (Color)Application.Current.Resources["Gray14"];
                                    }
                                    else
                                    {
                                        filterItem.Color = filterItem.FilterItemState is FilterItemState.Unchecked or FilterItemState.Checked ? SecondColor : (Color)Application.Current.Resources["Gray14"];

                                        filterGroup.FilterItems.Add(filterItem);
                                    }
                                }
                            }
                            else
                            {
                                // A group the page has not seen yet is coloured item by item
                                // before the whole server object is added to the model.
                                foreach (var filterItem in attributeFilterGroupModel.FilterItems)
                                    filterItem.Color = filterItem.FilterItemState is FilterItemState.Unchecked or FilterItemState.Checked ? SecondColor : (Color)Application.Current.Resources["Gray14"];

                                FilterGroupModel.AttributeFilter.AttributeFilterGroups.Add(attributeFilterGroupModel);
                            }
                        }
                    }
                }

                if (!string.IsNullOrEmpty(productsModelDto.InStockFilterModel7SpikesJson))
                {
                    var inStockFilterModel7SpikesModel = JsonSerializer.Deserialize<InStockFilterModel7SpikesModel>(productsModelDto.InStockFilterModel7SpikesJson);

                    // If the JSON deserializes to null, the filter falls back to not selected and
                    // Disabled, which then colours it Gray14.
                    FilterGroupModel.InStockFilter.Selected = inStockFilterModel7SpikesModel?.Selected ?? false;
                    FilterGroupModel.InStockFilter.FilterItemState = inStockFilterModel7SpikesModel?.FilterItemState ?? FilterItemState.Disabled;

                    if (FilterGroupModel.InStockFilter != null)
                        FilterGroupModel.InStockFilter.Color = FilterGroupModel.InStockFilter.FilterItemState is FilterItemState.Unchecked or FilterItemState.Checked ? SecondColor : (Color)Application.Current.Resources["Gray14"];
                }
                if (!string.IsNullOrEmpty(productsModelDto.ManufacturerFilterModel7SpikesJson))
                {
                    var manufacturerFilterModel7SpikesModel = JsonSerializer.Deserialize<ManufacturerFilterModel7SpikesModel>(productsModelDto.ManufacturerFilterModel7SpikesJson);

                    if (manufacturerFilterModel7SpikesModel != null)
                    {
                        foreach (var manufacturerFilterItem in manufacturerFilterModel7SpikesModel.ManufacturerFilterItems)
                        {
                            // Manufacturers are a flat list matched by Id, with no groups.
                            ManufacturerFilterItemModel manufacturer = FilterGroupModel.ManufacturerFilter.ManufacturerFilterItems.FirstOrDefault(mfi => mfi.Id == manufacturerFilterItem.Id);

                            if (manufacturer != null)
                            {
                                // Unlike attributes and specifications, Selected is derived from
                                // the state rather than copied. For example, CheckedDisabled gives
                                // Selected true but the Gray14 colour.
                                manufacturer.Selected = manufacturerFilterItem.FilterItemState is FilterItemState.Checked or FilterItemState.CheckedDisabled;
                                manufacturer.FilterItemState = manufacturerFilterItem.FilterItemState;
                                manufacturer.Color = manufacturer.FilterItemState is FilterItemState.Unchecked or FilterItemState.Checked ? SecondColor : (Color)Application.Current.Resources["Gray14"];
                            }
                            else
                            {
                                manufacturerFilterItem.Color = manufacturerFilterItem.FilterItemState is FilterItemState.Unchecked or FilterItemState.Checked ? SecondColor : (Color)Application.Current.Resources["Gray14"];

                                FilterGroupModel.ManufacturerFilter.ManufacturerFilterItems.Add(manufacturerFilterItem);
                            }
                        }
                    }
                }

                if (!string.IsNullOrEmpty(productsModelDto.OnSaleFilterModel7SpikesJson))
                {
                    var onSaleFilterModel7SpikesModel = JsonSerializer.Deserialize<OnSaleFilterModel7SpikesModel>(productsModelDto.OnSaleFilterModel7SpikesJson);

                    // Same null fallback as the in-stock filter: not selected and Disabled.
                    FilterGroupModel.OnSaleFilter.Selected = onSaleFilterModel7SpikesModel?.Selected ?? false;
                    FilterGroupModel.OnSaleFilter.FilterItemState = onSaleFilterModel7SpikesModel?.FilterItemState ?? FilterItemState.Disabled;

                    if (FilterGroupModel.OnSaleFilter != null)
                        FilterGroupModel.OnSaleFilter.Color = FilterGroupModel.OnSaleFilter.FilterItemState is FilterItemState.Unchecked or FilterItemState.Checked ? SecondColor : (Color)Application.Current.Resources["Gray14"];
                }
                if (!string.IsNullOrEmpty(productsModelDto.SpecificationFilterModel7SpikesJson))
                {
                    var specificationFilterModel7SpikesModel = JsonSerializer.Deserialize<SpecificationFilterModel7SpikesModel>(productsModelDto.SpecificationFilterModel7SpikesJson);

                    if (specificationFilterModel7SpikesModel != null)
                    {
                        foreach (var specificationFilterGroup in specificationFilterModel7SpikesModel.SpecificationFilterGroups)
                        {
                            // Specification groups and their items are both matched by Id.
                            SpecificationFilterGroupModel group = FilterGroupModel.SpecificationFilter.SpecificationFilterGroups.FirstOrDefault(sfg => sfg.Id == specificationFilterGroup.Id);

                            if (group != null)
                            {
                                foreach (var specificationFilterItem in specificationFilterGroup.FilterItems)
                                {
                                    var filter = group.FilterItems.FirstOrDefault(f => f.Id == specificationFilterItem.Id);

                                    if (filter != null)
                                    {
                                        filter.Selected = specificationFilterItem.Selected;
                                        filter.FilterItemState = specificationFilterItem.FilterItemState;
                                        filter.Color = filter.FilterItemState is FilterItemState.Unchecked or FilterItemState.Checked ? SecondColor : (Color)Application.Current.Resources["Gray14"];
                                    }
                                    else
                                    {
                                        specificationFilterItem.Color = specificationFilterItem.FilterItemState is FilterItemState.Unchecked or FilterItemState.Checked ? SecondColor : (Color)Application.Current.Resources["Gray14"];

                                        group.FilterItems.Add(specificationFilterItem);
                                    }
                                }
                            }
                            else
                            {
                                foreach (var specificationFilterItem in specificationFilterGroup.FilterItems)
                                    specificationFilterItem.Color = specificationFilterItem.FilterItemState is FilterItemState.Unchecked or FilterItemState.Checked ? SecondColor : (Color)Application.Current.Resources["Gray14"];

                                FilterGroupModel.SpecificationFilter.SpecificationFilterGroups.Add(specificationFilterGroup);
                            }
                        }
                    }
                }

                // The shimmer is cleared only after a merge completes. The empty catch below
                // discards any exception, so a failed request leaves the shimmer and the current
                // filters as they were.
                IsVisibleShimmer = false;
            }
            catch
            {
            }
        }

        /// <summary>
        /// Handles a tap on any filter item; obj is the item model and isSelected is its requested
        /// value. A change that matches the item's current Selected value does nothing, which stops
        /// repeated events from sending duplicate requests. A type not listed in the switch also
        /// leads to no fetch.
        /// </summary>
        public async Task FilterItemPressedAsync(object obj, bool isSelected)
        {          
            // IsBusy is set here and again inside FetchProductsAsync, but it is cleared only at
            // the end of this method.
            IsBusy = true;

            bool needToFetchProducts = false;

            switch (obj)
            {
                // Price changes always count as a change and always fetch, since the range itself
                // is edited elsewhere and the flag says nothing about it.
                case PriceRangeFilterModel7SpikesModel f:
                    needToFetchProducts = true;

                    IsChangedFilters = true;
                    break;
                case OnSaleFilterModel7SpikesModel f:
                    if (f.Selected != isSelected)
                    {
                        f.Selected = isSelected;

                        needToFetchProducts = true;
                        IsChangedFilters = true;
                    }
                    break;
                case InStockFilterModel7SpikesModel f:
                    if (f.Selected != isSelected)
                    {
                        f.Selected = isSelected;

                        needToFetchProducts = true;
                        IsChangedFilters = true;
                    }
                    break;
                case SpecificationFilterItemModel f:
                    if (f.Selected != isSelected)
                    {
                        f.Selected = isSelected;

                        needToFetchProducts = true;
                        IsChangedFilters = true;
                    }
                    break;
                case ManufacturerFilterItemModel f:
                    if (f.Selected != isSelected)
                    {
                        f.Selected = isSelected;
                        // The manufacturer item reaches the server by its state alone.
                        f.FilterItemState = isSelected ? FilterItemState.Checked : FilterItemState.Unchecked;

                        needToFetchProducts = true;
                        IsChangedFilters = true;
                    }
                    break;
                case AttributeFilterItemModel f:
                    if (f.Selected != isSelected)
                    {
                        f.Selected = isSelected;

                        needToFetchProducts = true;
                        IsChangedFilters = true;
                    }
                    break;
            }

            // The fetch uses the shared command and the page's current category and manufacturer,
            // and it merges the server's answer into FilterGroupModel before IsBusy is cleared.
            if (needToFetchProducts)
                await FetchProductsAsync(CatalogProductsCommand, CurrentCategoryId, CurrentManufacturerId);

            IsBusy = false;
        }
    }
}
