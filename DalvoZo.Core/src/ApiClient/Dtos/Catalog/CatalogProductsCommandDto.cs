/*
 * Paging request for catalog product lists that adds an integer OrderBy to the inherited page
 * fields.
 */
namespace DalvoZo.Core.ApiClient.Dtos.Catalog
{
    public sealed record CatalogProductsCommandDto : BasePageableModelDto
    {
        public int OrderBy { get; set; }
    }
}
