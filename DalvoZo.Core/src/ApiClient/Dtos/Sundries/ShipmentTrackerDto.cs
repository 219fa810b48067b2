using System.Collections.Generic;

namespace DalvoZo.Core.ApiClient.Dtos.Sundries;

public record ShipmentTrackerDto : ModelDto
{
    /// <summary>
    /// Starts with an empty list, so a tracker with no shipments enumerates as empty rather than
    /// null.
    /// </summary>
    public ShipmentTrackerDto()
    {
        ShipmentDetails = new List<ShipmentDetailsDto>();
    }

    /// <summary>
    /// Gets or sets the shipment details item list
    /// </summary>
    public IList<ShipmentDetailsDto> ShipmentDetails { get; set; }

    /// <summary>
    /// Gets or sets a value indicating whether the SKU should be shown
    /// </summary>
    public bool ShowSku { get; set; }

    /// <summary>
    /// Gets or sets a value indicating whether the vendor name should be shown
    /// </summary>
    public bool ShowVendorName { get; set; }

    /// <summary>
    /// Gets or sets a value indicating whether the print mode is active
    /// </summary>
    public bool PrintMode { get; set; }
}
