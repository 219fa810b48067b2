/*
 * Carries one service sheet between layers as plain data: customer contact fields, product
 * details, invoice data and three optional choice values, plus option lists and a pair of
 * Enabled/Required flags for most fields. The only behaviour is the constructor, which sets the
 * five collection properties to empty lists. Every other property starts at its default: null for
 * strings and nullable members, false for the flags. As a sealed record deriving from
 * EntityModelDto, it gets compiler-generated value equality over its own members and the base's.
 */
using System.Collections.Generic;
using DalvoZo.Core.ApiClient.Domain.Service;
using DalvoZo.Core.ApiClient.Dtos.Common;

namespace DalvoZo.Core.ApiClient.Dtos.Service
{
    /// <summary>
    /// Represents a Service Sheet model
    /// </summary>
    public sealed record ServiceSheetModelDto : EntityModelDto
    {
        /// <summary>
        /// Only the list properties are set here, so a new instance has empty collections to add to
        /// without null checks. The setters are public, so a caller can still replace a list or set
        /// it to null later.
        /// </summary>
        public ServiceSheetModelDto()
        {
            ProductAccessories = new List<string>();
            ProductDefectives = new List<string>();

            AvailableStateProvinces = new List<SelectListItemDto>();
            AvailableProductAccessories = new List<SelectListItemDto>();
            AvailableProductDefectives = new List<SelectListItemDto>();
        }

        public string CustomerName { get; set; }
        public string CustomerStateProvince { get; set; }
        public string CustomerCity { get; set; }
        public string CustomerStreet { get; set; }
        public string CustomerStreetNumber { get; set; }
        public string CustomerPhoneNumber { get; set; }
        public string CustomerEmail { get; set; }
        public string ProductManufacturer { get; set; }
        public string ProductModel { get; set; }
        /// <summary>
        /// Several selections are kept as strings in this list, while the matching Other string
        /// property is a separate single text value.
        /// </summary>
        public IList<string> ProductAccessories { get; set; }
        public string OtherProductAccessories { get; set; }
        public IList<string> ProductDefectives { get; set; }
        public string OtherProductDefectives { get; set; }
        public string InvoiceNumber { get; set; }
        public string InvoiceValue { get; set; }
        /// <summary>
        /// These are nullable value types, so null means no value has been chosen.
        /// </summary>
        public Payment? Payment { get; set; }
        public ProductState? ProductState { get; set; }
        public ProductDelivery? ProductDelivery { get; set; }
        /// <summary>
        /// Each date is stored as three separate nullable parts with no validation here, so a day
        /// of 31 with a month of 2 is accepted. Each date has one Enabled/Required flag pair, not
        /// one per part.
        /// </summary>
        public int? ProductFailingDay { get; set; }
        public int? ProductFailingMonth { get; set; }
        public int? ProductFailingYear { get; set; }
        public int? InvoiceDay { get; set; }
        public int? InvoiceMonth { get; set; }
        public int? InvoiceYear { get; set; }

        /// <summary>
        /// Record equality compares these lists by reference, so two instances holding separate
        /// lists with identical items compare unequal.
        /// </summary>
        public IList<SelectListItemDto> AvailableStateProvinces { get; set; }
        public IList<SelectListItemDto> AvailableProductAccessories { get; set; }
        public IList<SelectListItemDto> AvailableProductDefectives { get; set; }

        /// <summary>
        /// All flags default to false, and nothing here links Required to Enabled, so Required can
        /// be true while Enabled is false.
        /// </summary>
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
    }
}
