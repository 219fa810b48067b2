/*
 * Describes one instalment option: an id, a total cost string, per-instalment value strings and a
 * selected flag, none of which notify.
 */
using System.Collections.Generic;

namespace DalvoZo.Core.Models.Address;

public sealed class InstalmentModel : SimpleModel
{
    public string Id { get; set; }
    public string TotalCost { get; set; }
    public List<string> InstallmentValues { get; set; }
    public bool IsSelected { get; set; }
}
