/*
 * Describes one custom form field for the API client, with its form id, prompt, control type,
 * display order and a list of selectable options.
 */
using DalvoZo.Core.Domain;
using System.Collections.Generic;

namespace DalvoZo.Core.ApiClient.Dtos.CustomForms
{
    public sealed record CustomFormFieldModelDto : EntityModelDto
    {
        public CustomFormFieldModelDto()
        {
            // Starts empty, not null; record equality compares this list by reference, not by its
            // contents.
            AvailableOptions = new List<CustomFormFieldOptionModelDto>();
        }

        public int CustomFormId { get; set; }
        public string TextPrompt { get; set; }
        public string Name { get; set; }
        public bool Required { get; set; }
        public int DisplayOrder { get; set; }
        public AttributeControlType AttributeControlType { get; set; }
        public IList<CustomFormFieldOptionModelDto> AvailableOptions { get; set; }
    }
}
