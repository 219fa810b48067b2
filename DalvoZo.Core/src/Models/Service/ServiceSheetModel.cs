/*
 * Form state for a service sheet: customer contact and address, product maker, model, state and
 * delivery, failing date, invoice number, date and value, payment, and chosen accessories and
 * defects. Each form field comes with a pair of Enabled and Required flags, and HideForm sits
 * beside them. State provinces, cities, accessories and defects are offered as SelectListItem
 * options in ObservableRangeCollection lists. Only the two show-other toggles, ProductState,
 * ProductDelivery and ProductFailingDate raise change notifications; every other property is a
 * plain auto-property.
 */
using DalvoZo.Core.ApiClient.Domain.Service;
using DalvoZo.Core.Models.SpecificationAtributes;
using Xamarin.CommunityToolkit.ObjectModel;
using System;
using System.Collections.Generic;

namespace DalvoZo.Core.Models.Service
{
    public sealed class ServiceSheetModel : SimpleModelWithId
    {
        #region Ctor

        public ServiceSheetModel()
        {
            // Creating every collection here means a new sheet exposes no null lists to bindings;
            // the public setters still let a caller replace them, including with null.
            ProductAccessories = new List<string>();
            ProductDefectives = new List<string>();
            // ObservableRangeCollection from Xamarin.CommunityToolkit can add a whole range with a
            // single collection-changed notification, which suits refilling an option list at
            // once.
            AvailableStateProvinces = new ObservableRangeCollection<SelectListItem>();
            AvailableCities = new ObservableRangeCollection<SelectListItem>();
            AvailableProductAccessories = new ObservableRangeCollection<SelectListItem>();
            AvailableProductDefectives = new ObservableRangeCollection<SelectListItem>();
        }

        #endregion

        #region Properties

        public string CustomerName { get; set; }
        public string CustomerStateProvince { get; set; }
        public string CustomerCity { get; set; }
        public string CustomerStreet { get; set; }
        public string CustomerStreetNumber { get; set; }
        public string CustomerPhoneNumber { get; set; }
        public string CustomerEmail { get; set; }
        public string ProductManufacturer { get; set; }
        public string ProductModel { get; set; }
        public string OtherProductAccessories { get; set; }
        public string OtherProductDefectives { get; set; }
        /// <summary>
        /// InvoiceValue is a string, so any numeric parsing or validation happens outside this
        /// model.
        /// </summary>
        public string InvoiceNumber { get; set; }
        public string InvoiceValue { get; set; }
        /// <summary>
        /// Payment, like ProductState and ProductDelivery, is a nullable value, so null means no
        /// choice has been set.
        /// </summary>
        public Payment? Payment { get; set; }

        private bool showOtherProductAccessories;
        public bool ShowOtherProductAccessories
        {
            get => showOtherProductAccessories;
            set
            {
                showOtherProductAccessories = value;
                OnPropertyChanged(nameof(ShowOtherProductAccessories));
            }
        }

        private bool showOtherProductDeffectives;
        public bool ShowOtherProductDeffectives
        {
            get => showOtherProductDeffectives;
            set
            {
                showOtherProductDeffectives = value;
                OnPropertyChanged(nameof(ShowOtherProductDeffectives));
            }
        }

        private ProductState? productState;
        public ProductState? ProductState
        {
            get => productState;
            set
            {
                productState = value;
                OnPropertyChanged(nameof(ProductState));
            }
        }

        private ProductDelivery? productDelivery;
        public ProductDelivery? ProductDelivery
        {
            get => productDelivery;
            set
            {
                productDelivery = value;
                OnPropertyChanged(nameof(ProductDelivery));
            }
        }

        /// <summary>
        /// The failing and invoice dates are also held as separate nullable day, month and year
        /// parts next to ProductFailingDate and InvoiceDate; nothing in this model keeps the parts
        /// and the DateTime values in step.
        /// </summary>
        public int? ProductFailingDay { get; set; }
        public int? ProductFailingMonth { get; set; }
        public int? ProductFailingYear { get; set; }
        public int? InvoiceDay { get; set; }
        public int? InvoiceMonth { get; set; }
        public int? InvoiceYear { get; set; }

        public bool PaymentEnabled { get; set; }
        public bool PaymentRequired { get; set; }
        public bool CustomerNameEnabled { get; set; }
        public bool CustomerNameRequired { get; set; }
        public bool CustomerStateProvinceEnabled { get; set; }
        public bool CustomerStateProvinceRequired { get; set; }
        public bool CustomerCityEnabled { get; set; }
        public bool CustomerCityRequired { get; set; }
        public bool CustomerStreetEnabled { get; set; }
        public bool CustomerStreetRequired { get; set; }
        public bool CustomerStreetNumberEnabled { get; set; }
        public bool CustomerStreetNumberRequired { get; set; }
        public bool CustomerPhoneNumberEnabled { get; set; }
        public bool CustomerPhoneNumberRequired { get; set; }
        public bool CustomerEmailEnabled { get; set; }
        public bool CustomerEmailRequired { get; set; }
        public bool ProductStateEnabled { get; set; }
        public bool ProductStateRequired { get; set; }
        /// <summary>
        /// Each date has one Enabled/Required pair, not one per day, month or year part.
        /// </summary>
        public bool ProductFailingDateEnabled { get; set; }
        public bool ProductFailingDateRequired { get; set; }
        public bool ProductDeliveryEnabled { get; set; }
        public bool ProductDeliveryRequired { get; set; }
        public bool ProductManufacturerEnabled { get; set; }
        public bool ProductManufacturerRequired { get; set; }
        public bool ProductModelEnabled { get; set; }
        public bool ProductModelRequired { get; set; }
        public bool ProductAccessoriesEnabled { get; set; }
        public bool ProductAccessoriesRequired { get; set; }
        public bool ProductDefectivesEnabled { get; set; }
        public bool ProductDefectivesRequired { get; set; }
        public bool InvoiceNumberEnabled { get; set; }
        public bool InvoiceNumberRequired { get; set; }
        public bool InvoiceDateEnabled { get; set; }
        public bool InvoiceDateRequired { get; set; }
        public bool InvoiceValueEnabled { get; set; }
        public bool InvoiceValueRequired { get; set; }

        /// <summary>
        /// Only this date notifies; InvoiceDate is a plain auto-property, so bindings are not told
        /// when it changes.
        /// </summary>
        private DateTime? productFailingDate;
        public DateTime? ProductFailingDate
        {
            get => productFailingDate;
            set
            {
                productFailingDate = value;
                OnPropertyChanged(nameof(ProductFailingDate));
            }
        }
        public DateTime? InvoiceDate { get; set; }

        public bool HideForm { get; set; }

        /// <summary>
        /// Hold the chosen accessory and defect texts, while the Available collections below hold
        /// the options offered.
        /// </summary>
        public IList<string> ProductAccessories { get; set; }
        public IList<string> ProductDefectives { get; set; }

        #endregion

        #region Collections

        public ObservableRangeCollection<SelectListItem> AvailableStateProvinces { get; set; }
        public ObservableRangeCollection<SelectListItem> AvailableCities { get; set; }

        public ObservableRangeCollection<SelectListItem> AvailableProductAccessories { get; set; }
        public ObservableRangeCollection<SelectListItem> AvailableProductDefectives { get; set; }

        #endregion
    }
}
