/*
 * Describes one card: its id, preferred flag, name, CardType, number and token expiration date.
 */
using System;
using DalvoZo.Core.ApiClient.Domain.Card;

namespace DalvoZo.Core.ApiClient.Dtos.Customer;

public sealed record CardModelDto : ModelDto
{
	public int CardId { get; set; }

	public bool PreferredCard { get; set; }

	public string CardName { get; set; }

	public CardType CardType { get; set; }

	public string CardNumber { get; set; }

	public DateTime TokenExpirationDate { get; set; }
}
