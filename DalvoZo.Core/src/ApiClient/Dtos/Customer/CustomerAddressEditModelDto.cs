/*
 * Wraps a single CoreAddressDto for editing a customer address.
 */
using DalvoZo.Core.ApiClient.Dtos.Common;

namespace DalvoZo.Core.ApiClient.Dtos.Customer;

public sealed record CustomerAddressEditModelDto : ModelDto
{
	public CoreAddressDto Address { get; set; }
}
