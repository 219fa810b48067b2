/*
 * Holds one selectable option of a custom form field, tied to the field by its id and flagged when
 * pre-selected.
 */
namespace DalvoZo.Core.ApiClient.Dtos.CustomForms
{
    public sealed record CustomFormFieldOptionModelDto : EntityModelDto
    {
        public int CustomFormFieldId { get; set; }
        public string Name { get; set; }
        public string Value { get; set; }
        public bool PreSelected { get; set; }
    }
}
