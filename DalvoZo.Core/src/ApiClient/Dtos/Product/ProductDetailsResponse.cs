/*
 * Response that pairs the product details model with a ProductTemplateViewPath string.
 */
namespace DalvoZo.Core.ApiClient.Dtos.Product
{
    public sealed record ProductDetailsResponse : BaseDto
    {
        public ProductDetailsModelDto ProductDetailsModel { get; set; }
        public string ProductTemplateViewPath { get; set; }
    }
}
