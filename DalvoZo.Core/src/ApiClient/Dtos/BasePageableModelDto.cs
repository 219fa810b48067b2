/*
 * Non-sealed base with paging numbers, extended by CatalogProductsCommandDto and
 * CatalogProductsModelDto.
 */
namespace DalvoZo.Core.ApiClient.Dtos
{
    public record BasePageableModelDto : ModelDto
    {
        public int PageNumber { get; set; }
        public int PageSize { get; set; }
        public int TotalItems { get; set; }
        public int TotalPages { get; set; }
    }
}
