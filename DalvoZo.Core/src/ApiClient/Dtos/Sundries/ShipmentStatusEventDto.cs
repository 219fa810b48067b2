using System;

namespace DalvoZo.Core.ApiClient.Dtos.Sundries;

/// <summary>
/// One entry in a ShipmentEvents list. Date is nullable, so an event may have no time.
/// </summary>
public record ShipmentStatusEventDto : ModelDto
{
    /// <summary>
    /// Gets or sets the event name
    /// </summary>
    public string EventName { get; set; }

    /// <summary>
    /// Gets or sets the location
    /// </summary>
    public string Location { get; set; }

    /// <summary>
    /// Gets or sets the country code
    /// </summary>
    public string CountryCode { get; set; }

    /// <summary>
    /// Gets or sets the date
    /// </summary>
    public DateTime? Date { get; set; }
}
