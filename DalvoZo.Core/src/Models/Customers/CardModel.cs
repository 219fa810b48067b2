/*
 * Describes one saved payment card by its id, display name, type, number text, preferred flag and
 * token expiry date. All of these are plain settable values.
 */
using DalvoZo.Core.ApiClient.Domain.Card;
using System;

namespace DalvoZo.Core.Models.Customers;

public sealed class CardModel : SimpleModel
{
    public int CardId { get; set; }
    public bool PreferredCard { get; set; }
    public string CardName { get; set; }
    public CardType CardType { get; set; }
    public string CardNumber { get; set; }
    public DateTime TokenExpirationDate { get; set; }
}
