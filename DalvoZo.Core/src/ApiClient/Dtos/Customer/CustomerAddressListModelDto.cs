/*
 * Holds a customer's addresses; the list has no initializer, so it stays null unless set.
 */
using System.Collections.Generic;
using DalvoZo.Core.ApiClient.Dtos.Common;

namespace DalvoZo.Core.ApiClient.Dtos.Customer;

public sealed record CustomerAddressListModelDto : ModelDto
{
	public IList<CoreAddressDto> Addresses { get; set; }
}
