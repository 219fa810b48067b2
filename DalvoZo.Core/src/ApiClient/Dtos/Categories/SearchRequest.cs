/*
 * Keyword search request with page number, page size, integer sort order and requested image size.
 */
namespace DalvoZo.Core.ApiClient.Dtos.Categories
{
    public sealed record SearchRequest : BaseDto
    {
        public string Keyword { get; set; }
        public int PageNumber { get; set; }
        public int PageSize { get; set; }
        public int OrderBy { get; set; }
        public int ImageSize { get; set; }
    }
}
