/*
 * Paging figures shared by list models: current page, page size, total records and total pages.
 */
namespace DalvoZo.Core.ApiClient.Dtos.Common
{
    public sealed record PagerModelDto : ModelDto
    {
        public int CurrentPage { get; set; }
        public int PageSize { get; set; }
        public int TotalRecords { get; set; }
        public int TotalPages { get; set; }
    }
}
