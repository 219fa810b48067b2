/*
 * Holds the integer value of AttributeControlType.Checkboxes as the constant CheckboxList.
 */
using DalvoZo.Core.ApiClient.Domain.Catalog;

namespace DalvoZo.Core.ApiClient.Dtos.ShoppingCart
{
    public static class AttributeControlTypeDto
    {
        public const int CheckboxList = (int)AttributeControlType.Checkboxes;
    }
}
