/*
 * Represents one partner by name, SeName and picture. Each setter stores its value and then passes
 * the property's name to the inherited OnPropertyChanged, with no equality check.
 */
using DalvoZo.Core.Models.Media;

namespace DalvoZo.Core.Models.Partner;

public sealed class PartnerModel : SimpleModelWithId
{
    private string name;
    public string Name
    {
        get { return name; }
        set
        {
            name = value;
            OnPropertyChanged(nameof(Name));
        }
    }

    private string seName;
    public string SeName
    {
        get { return seName; }
        set
        {
            seName = value;
            OnPropertyChanged(nameof(SeName));
        }
    }

    private PictureModel pictureModel;
    public PictureModel PictureModel
    {
        get { return pictureModel; }
        set
        {
            // Only swapping the PictureModel instance is reported here; changes made inside the
            // existing PictureModel do not pass through this setter.
            pictureModel = value;
            OnPropertyChanged(nameof(PictureModel));
        }
    }
}
