/*
 * Holds partner categories and a flat partner list. Each is an ObservableRangeCollection that
 * stays null until it is assigned.
 */
using Xamarin.CommunityToolkit.ObjectModel;

namespace DalvoZo.Core.Models.Partner;

public sealed class PartnerLandingModel : SimpleModel
{
    private ObservableRangeCollection<PartnerCategoryModel> partnerCategories;
    public ObservableRangeCollection<PartnerCategoryModel> PartnerCategories
    {
        get { return partnerCategories; }
        set
        {
            // Only assigning a new collection goes through this setter. Items added to the
            // existing collection are reported by that collection's own change events.
            partnerCategories = value;
            OnPropertyChanged(nameof(PartnerCategories));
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
