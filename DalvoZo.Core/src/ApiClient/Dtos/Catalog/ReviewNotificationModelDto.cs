/*
 * Review notification data: a visibility flag and the product's id, name and picture URL.
 */
namespace DalvoZo.Core.ApiClient.Dtos.Catalog
{
    public sealed record ReviewNotificationModelDto : ModelDto
    {
        public bool IsVisible { get; set; }
        public int ProductId { get; set; }
        public string ProductName { get; set; }
        public string PictureUrl { get; set; }
    }
}
