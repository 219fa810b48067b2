/*
 * Holds the data for one partner's details. The picture, address and apply members start as new
 * objects, so they are non-null after construction unless a caller assigns null.
 */
using DalvoZo.Core.Models.Address;
using DalvoZo.Core.Models.Media;

namespace DalvoZo.Core.Models.Partner;

public sealed class PartnerDetailsModel : SimpleModel
{
    public string Name { get; set; }
    public string Description { get; set; }
    public string SeName { get; set; }
    public string PartnerCategory { get; set; }

    public PictureModel PictureModel { get; set; } = new PictureModel();
    public CoreAddressModel Address { get; set; } = new CoreAddressModel();

    public PartnerApplyModel Apply { get; set; } = new PartnerApplyModel();
}
