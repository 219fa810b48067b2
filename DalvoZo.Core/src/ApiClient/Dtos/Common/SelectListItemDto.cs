/*
 * One option in a selectable list, with its Value, display Text, and Selected and Disabled flags.
 */
namespace DalvoZo.Core.ApiClient.Dtos.Common
{
    public sealed record SelectListItemDto : BaseDto
    {
        public bool Disabled { get; set; }
        public bool Selected { get; set; }
        public string Text { get; set; }
        public string Value { get; set; }
    }
}
