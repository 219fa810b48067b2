/*
 * Holds a product for display. The four description, image and discount-percent members at the top
 * are plain auto-properties. Every other member stores its value and calls the inherited
 * OnPropertyChanged on each assignment, so only those members report later updates.
 */
namespace DalvoZo.Core.Models.Products;

public sealed class ProductSimpleModel : BaseModelWithId
{
    public string ShortDescription { get; set; }
    public string FullDescription { get; set; }
    public string FullSizeImageUrl { get; set; }
    /// <summary>
    /// This is separate from the notifying DiscountPercent below, and nothing in this class sets
    /// one from the other.
    /// </summary>
    public string ProductDiscountPercent { get; set; }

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

    private string imageUrl;
    public string ImageUrl
    {
        get { return imageUrl; }
        set
        {
            imageUrl = value;
            OnPropertyChanged(nameof(ImageUrl));
        }
    }

    private bool markAsNew;
    public bool MarkAsNew
    {
        get { return markAsNew; }
        set
        {
            markAsNew = value;
            OnPropertyChanged(nameof(MarkAsNew));
        }
    }

    private int numberOfReviews;
    public int NumberOfReviews
    {
        get { return numberOfReviews; }
        set
        {
            numberOfReviews = value;
            OnPropertyChanged(nameof(NumberOfReviews));
        }
    }

    /// <summary>
    /// The rating is stored as given; this class applies no range check or rounding.
    /// </summary>
    private decimal rating;
    public decimal Rating
    {
        get { return rating; }
        set
        {
            rating = value;
            OnPropertyChanged(nameof(Rating));
        }
    }

    /// <summary>
    /// Each price has a display string and a PriceModel, set through separate setters that notify
    /// separately. Nothing here keeps a pair consistent, so callers must set both.
    /// </summary>
    private string oldPrice;
    public string OldPrice
    {
        get { return oldPrice; }
        set
        {
            oldPrice = value;
            OnPropertyChanged(nameof(OldPrice));
        }
    }

    private PriceModel oldPriceValue;
    public PriceModel OldPriceValue
    {
        get { return oldPriceValue; }
        set
        {
            oldPriceValue = value;
            OnPropertyChanged(nameof(OldPriceValue));
        }
    }

    private string productPrice;
    public string ProductPrice
    {
        get { return productPrice; }
        set
        {
            productPrice = value;
            OnPropertyChanged(nameof(ProductPrice));
        }
    }

    private PriceModel productPriceValue;
    public PriceModel ProductPriceValue
    {
        get { return productPriceValue; }
        set
        {
            productPriceValue = value;
            OnPropertyChanged(nameof(ProductPriceValue));
        }
    }

    /// <summary>
    /// These flags are stored as given; the class derives none of them from the prices or from any
    /// other member.
    /// </summary>
    private bool hasFromPrice;
    public bool HasFromPrice
    {
        get { return hasFromPrice; }
        set
        {
            hasFromPrice = value;
            OnPropertyChanged(nameof(HasFromPrice));
        }
    }

    private string discountPercent;
    public string DiscountPercent
    {
        get { return discountPercent; }
        set
        {
            discountPercent = value;
            OnPropertyChanged(nameof(DiscountPercent));
        }
    }

    private bool availableForPreOrder;
    public bool AvailableForPreOrder
    {
        get { return availableForPreOrder; }
        set
        {
            availableForPreOrder = value;
            OnPropertyChanged(nameof(AvailableForPreOrder));
        }
    }

    /// <summary>
    /// This is stored as set; it is not computed from AvailableForPreOrder or from any other
    /// member.
    /// </summary>
    private bool disableBuyButton;
    public bool DisableBuyButton
    {
        get { return disableBuyButton; }
        set
        {
            disableBuyButton = value;
            OnPropertyChanged(nameof(DisableBuyButton));
        }
    }

    private bool hasMembership;
    public bool HasMembership
    {
        get { return hasMembership; }
        set
        {
            hasMembership = value;
            OnPropertyChanged(nameof(HasMembership));
        }
    }
}
