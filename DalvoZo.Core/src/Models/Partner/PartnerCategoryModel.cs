/*
 * Groups partners under a category name. Each setter stores the value and then calls the inherited
 * OnPropertyChanged with the property's name, even when the new value equals the old one.
 */
using Xamarin.CommunityToolkit.ObjectModel;

namespace DalvoZo.Core.Models.Partner;

public sealed class PartnerCategoryModel : SimpleModel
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

    private ObservableRangeCollection<PartnerModel> partners;
    public ObservableRangeCollection<PartnerModel> Partners
    {
        get { return partners; }
        set
        {
            partners = value;
            OnPropertyChanged(nameof(Partners));
        }
    }
}
