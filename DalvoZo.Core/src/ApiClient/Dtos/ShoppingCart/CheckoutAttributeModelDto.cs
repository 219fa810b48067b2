/*
 * One checkout attribute: its name, prompt text, whether it is required, a default value, the
 * control type that shows it, and its selectable values.
 */
using System.Collections.Generic;
using DalvoZo.Core.ApiClient.Domain.Catalog;

namespace DalvoZo.Core.ApiClient.Dtos.ShoppingCart
{
    public sealed record CheckoutAttributeModelDto : EntityModelDto
    {
        public string Name { get; set; }
        public string TextPrompt { get; set; }
        public bool IsRequired { get; set; }
        public string DefaultValue { get; set; }
        public AttributeControlType AttributeControlType { get; set; }
        public List<CheckoutAttributeValueModelDto> Values { get; set; }
    }
}
