/*
 * One tracking event: its name, location, country code and date, which may be null.
 */
using System;

namespace DalvoZo.Core.Models.Sundries;

public sealed class ShipmentStatusEventModel : SimpleModel
{
    public string EventName { get; set; }
    public string Location { get; set; }
    public string CountryCode { get; set; }
    public DateTime? Date { get; set; }
}
