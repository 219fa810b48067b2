/*
 * Data holders for a product comparison: CompareProductsModel keeps row headers and products, and
 * each product carries its name, image, price and its own specification rows. Specification rows
 * extend the header type, so both share a row name and an odd-row flag.
 * CompareProductModelGridModel pairs one product with a Xamarin.Forms Grid.
 */
using Xamarin.Forms;
using System.Collections.Generic;

namespace DalvoZo.Core.Models.Products
{

    public sealed class CompareProductImageModel : BaseModel
    {
        private string imageUrl;
        public string ImageUrl
        {
            get => imageUrl;
            set
            {
                imageUrl = value;
                OnPropertyChanged(nameof(ImageUrl));
            }
        }
    }

    public sealed class CompareProductModelGridModel : BaseModel
    {
        public CompareProductModel CompareProductModel { get; set; }
        public Grid Grid { get; set; }
    }

    public sealed class CompareProductsModel : BaseModel
    {
        public CompareProductsModel()
        {
            Products = new List<CompareProductModel>();
            Headers = new List<CompareProductHeaderModel>();
        }

        public CompareProductsModel(IEnumerable<CompareProductHeaderModel> headers, IEnumerable<CompareProductModel> products)
        {
            // Copies the given sequences into new lists, so later changes to the caller's
            // collections don't reach this model; a null argument throws from the List
            // constructor.
            Headers = new List<CompareProductHeaderModel>(headers);
            Products = new List<CompareProductModel>(products);
        }

        public IList<CompareProductHeaderModel> Headers { get; set; }

        /// <summary>
        /// Get-only: the list instance is fixed at construction, though items can still be added or
        /// removed.
        /// </summary>
        public IList<CompareProductModel> Products { get; }
    }

    public sealed class CompareProductModel : BaseModelWithId
    {
        public CompareProductModel()
        {

        }

        public string ImageUrl { get; set; }

        public string Name { get; set; }

        public bool HasFromPrice { get; set; }

        public PriceModel PriceValue { get; set; }

        public IList<CompareProductSpecificationModel> Specifications { get; set; }
    }

    public class CompareProductHeaderModel : BaseModel
    {
        public bool IsOddRow
        {
            get; set;
        }
        public string Name
        {
            get; set;
        }
    }

    public sealed class CompareProductSpecificationModel : CompareProductHeaderModel
    {
        public string Value
        {
            get; set;
        }
    }
}
