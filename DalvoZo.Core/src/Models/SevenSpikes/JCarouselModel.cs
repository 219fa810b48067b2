/*
 * One carousel with a title and a flag to show it, a frame color, and lists of products,
 * categories, manufacturers and vendors.
 */
using DalvoZo.Core.Models.Categories;
using DalvoZo.Core.Models.Manufacturers;
using DalvoZo.Core.Models.Products;
using DalvoZo.Core.Models.Vendor;
using System.Collections.Generic;
using Xamarin.CommunityToolkit.ObjectModel;
using Xamarin.Forms;

namespace DalvoZo.Core.Models.SevenSpikes;

public sealed class JCarouselModel : SimpleModel
{
    public string CarouselTitle { get; set; }
    public bool ShowCarouselTitle { get; set; }
    public Color FrameColor { get; set; }
    public List<ProductSimpleModel> Products { get; set; }
    public List<SubcategorySimpleModel> Categories { get; set; }
    /// <summary>
    /// Only Manufacturers is an ObservableRangeCollection. The other lists are plain List instances
    /// and report no item changes to bindings.
    /// </summary>
    public ObservableRangeCollection<ManufacturerModel> Manufacturers { get; set; }
    public List<VendorModel> Vendors { get; set; }
}
