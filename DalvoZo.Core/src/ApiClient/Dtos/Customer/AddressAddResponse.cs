/*
 * Pairs an address edit model with error strings; Errors stays null unless assigned.
 */
using System.Collections.Generic;

namespace DalvoZo.Core.ApiClient.Dtos.Customer;

public sealed record AddressAddResponse : BaseDto
{
	public CustomerAddressEditModelDto Model { get; set; }
	public IList<string> Errors { get; set; }
}
