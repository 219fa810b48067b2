/*
 * State of the discount box: whether it is shown, whether a code is applied, the applied discounts
 * with codes, and messages.
 */
using System.Collections.Generic;

namespace DalvoZo.Core.ApiClient.Dtos.ShoppingCart
{
    public sealed record DiscountBoxModelDto : ModelDto
    {
        public bool Display { get; set; }
        public bool IsApplied { get; set; }
        public List<DiscountInfoModelDto> AppliedDiscountsWithCodes { get; set; }
        public List<string> Messages { get; set; }
    }
}
