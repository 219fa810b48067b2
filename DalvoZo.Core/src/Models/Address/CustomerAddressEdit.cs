/*
 * Wraps one editable address with a string-keyed bag of extra values; neither property notifies on
 * change.
 */
using System.Collections.Generic;

namespace DalvoZo.Core.Models.Address;

public sealed class CustomerAddressEdit : SimpleModel
{
    public CoreAddressModel Address { get; set; }
    public Dictionary<string, object> CustomProperties { get; set; }
}
