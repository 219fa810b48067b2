using System.ComponentModel.DataAnnotations;
using DalvoZo.Core.ApiClient.Dtos;

namespace DalvoZo.Core.ApiClient.Dtos.SevenSpikes;

///     Represents a nopCommerce j carousel entity settings model
public sealed record JCarouselEntitySettingsModelDto() : ModelDto
{
    /// <summary>
    ///     Gets or sets the number of items to be visible on the big carousel  at a given time
    ///     <br />
    ///     The number of items should be less or equal to the num. of items, otherwise the number of items will be used
    ///     If 0 is passed, ALL items will be visible. Note - this only applies to Big carousel
    /// </summary>
    public int NumberOfItems { get; set; }

    /// <summary>
    ///     Gets or sets the number of items to be visible on the small carousel  at a given time
    ///     <br />
    ///     The number of items should be less or equal to the num. of items, otherwise the number of items will be used
    ///     If 0 is passed, ALL items will be visible. Note - this only applies to Small carousel
    /// </summary>
    public int NumberOfVisibleItems { get; set; }

    /// <summary>
    ///     Gets or sets the skin of carousel
    /// </summary>
    public string Skin { get; set; }

    /// <summary>
    ///     Gets or sets the position of item which is shown first
    /// </summary>
    public int StartIndex { get; set; }

    /// <summary>
    ///     Gets or sets the number of items which are scrolled at a time
    /// </summary>
    public int ScrollItems { get; set; }

    /// <summary>
    ///     Gets or sets the delay in milliseconds between autoscroll actions
    ///     <br />
    ///     If 0 is passed, autoscroll will be disabled.  Note - only applicable for Big carousel
    /// </summary>
    public int Autoscroll { get; set; }

    /// <summary>
    ///     Gets or sets a value indicating whether the autoscroll process should be paused when the mouse hovers over the
    ///     carousel
    /// </summary>
    public bool AutoscrollHoverPause { get; set; }

    /// <summary>
    ///     Gets or sets a value indicating whether the carousel should jump back to the first item if we are in the last item
    ///     and jump to the last item if we are in the first item
    /// </summary>
    public bool LoopItems { get; set; }

    /// <summary>
    ///     Gets or sets the speed of the carousel animation
    ///     <br />
    ///     Note: This is currently designed for backward compatibility. Newly created JCarousel should use fixed value
    ///     "normal"
    /// </summary>
    public string AnimationSpeed { get; set; }

    /// <summary>
    ///     Gets or sets a value indicating whether the carousel navigation dots shoud be visible
    /// </summary>
    public bool NavigationDots { get; set; }

    /// <summary>
    ///     Gets or sets a value indicating whether the carousel navigation arrows should be visible
    /// </summary>
    public bool NavigationArrows { get; set; }

    /// <summary>
    ///     Gets or sets a value indicating whether the carousel title should be visible
    /// </summary>
    public bool ShowTitle { get; set; }

    /// <summary>
    ///     Gets or sets the size of the products images
    /// </summary>
    public int ProductImageSize { get; set; }

    public string FrameColor { get; set; }
}
