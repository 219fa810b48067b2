/*
 * Wraps a list of card models, which starts empty rather than null.
 */
using System.Collections.Generic;

namespace DalvoZo.Core.ApiClient.Dtos.Customer;

public sealed record CardsModelDto : ModelDto
{
	public IList<CardModelDto> Cards { get; set; } = new List<CardModelDto>();
}
