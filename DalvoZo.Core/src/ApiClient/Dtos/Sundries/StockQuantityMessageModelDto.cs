/*
 * Record holding a product's stock quantity, availability text and per-attribute messages, each an
 * attribute id, message and type.
 */
using System.Collections.Generic;

namespace DalvoZo.Core.ApiClient.Dtos.Sundries;

public sealed record StockQuantityMessageModelDto : ModelDto
{
    public int ProductId { get; set; }
    public bool HasAttributes { get; set; }
    public int StockQuantity { get; set; }
    public string StockAvailability { get; set; }
    public IList<(int AttributeId, string Message, string Type)> StockQuantityMessages { get; set; }

    /// <summary>
    /// The message list starts empty, not null, so callers can add entries directly.
    /// </summary>
    public StockQuantityMessageModelDto()
    {
        StockQuantityMessages = new List<(int AttributeId, string Message, string Type)>();
    }
}
