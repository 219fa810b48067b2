/*
 * Carries a product tag's name, SeName and product count as plain properties.
 */
namespace DalvoZo.Core.Models.Products
{
    public sealed class ProductTagModel : BaseModelWithId
    {
        public string Name { get; set; }
        public string SeName { get; set; }
        public int ProductCount { get; set; }
    }
}
