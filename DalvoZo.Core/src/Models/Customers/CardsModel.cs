/*
 * Wraps the customer's CardModel entries in one list, which stays null until assigned.
 */
using System.Collections.Generic;

namespace DalvoZo.Core.Models.Customers;

public sealed class CardsModel : SimpleModel
{
    public IList<CardModel> Cards { get; set; }
}
