/*
 * A vendor with an id, its name and its SeName.
 */
namespace DalvoZo.Core.Models.Vendor;

public sealed class VendorModel : BaseModelWithId
{
    public string Name { get; set; }
    public string SeName { get; set; }
}
