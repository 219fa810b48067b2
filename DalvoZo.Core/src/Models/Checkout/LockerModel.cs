/*
 * Holds a locker's name, short address and coordinates, and a Selected flag that calls
 * OnPropertyChanged each time it is set.
 */
using Xamarin.Forms.Maps;

namespace DalvoZo.Core.Models.Checkout;

public sealed class LockerModel : BaseModelWithId
{
    public string Name { get; set; }
    public string ShortAddress { get; set; }
    public double Latitude { get; set; }
    public double Longitude { get; set; }
    /// <summary>
    /// Built anew from Latitude and Longitude on every read, and setting either coordinate raises
    /// no change notification for Position.
    /// </summary>
    public Position Position => new Position(Latitude, Longitude);

    private bool selected;
    public bool Selected { get => selected; set { selected = value; OnPropertyChanged(nameof(Selected)); } }
}
