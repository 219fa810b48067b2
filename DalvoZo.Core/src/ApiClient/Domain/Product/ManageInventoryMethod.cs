/*
 * Three stock-tracking modes for a product, written to JSON by name; DontManageStock is the zero
 * default.
 */
using System.Text.Json.Serialization;

namespace DalvoZo.Core.ApiClient.Domain.Product
{
    [JsonConverter(typeof(JsonStringEnumConverter))]
    public enum ManageInventoryMethod
    {
        DontManageStock = 0,
        ManageStock = 1,
        ManageStockByAttributes = 2
    }
}
