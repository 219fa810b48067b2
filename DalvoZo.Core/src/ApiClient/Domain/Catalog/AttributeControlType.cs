/*
 * Lists input controls for catalog attributes, written to JSON by name; the explicit numbers have
 * gaps, jumping from 4 to 10.
 */
using System.Text.Json.Serialization;

namespace DalvoZo.Core.ApiClient.Domain.Catalog
{
    [JsonConverter(typeof(JsonStringEnumConverter))]
    public enum AttributeControlType
    {
        DropdownList = 1,
        RadioList = 2,
        Checkboxes = 3,
        TextBox = 4,
        MultilineTextbox = 10,
        Datepicker = 20,
        FileUpload = 30,
        ColorSquares = 40,
        ImageSquares = 45,
        ReadonlyCheckboxes = 50
    }
}
