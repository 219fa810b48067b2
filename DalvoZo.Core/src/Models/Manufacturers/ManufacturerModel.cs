/*
 * A manufacturer's Name, SeName and picture, on top of the base class members.
 */
using DalvoZo.Core.Models.Media;

namespace DalvoZo.Core.Models.Manufacturers;

public sealed class ManufacturerModel : BaseModelWithId
{
    public string Name { get; set; }
    public string SeName { get; set; }
    public PictureModel PictureModel { get; set; }
}
