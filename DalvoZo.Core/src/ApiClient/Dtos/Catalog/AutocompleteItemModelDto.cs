/*
 * One entry in a search autocomplete list, with its term, suggestion text, search and picture
 * URLs, entity type and name, and display flags.
 */
namespace DalvoZo.Core.ApiClient.Dtos.Catalog
{
    public sealed record AutocompleteItemModelDto : ModelDto
    {
        /// <summary>
        /// Declared here because this record derives from ModelDto rather than EntityModelDto.
        /// </summary>
        public int Id { get; set; }
        public string Term { get; set; }
        public string SuggestionText { get; set; }
        public string SearchUrl { get; set; }
        public string ProductPictureUrl { get; set; }
        public string EntityType { get; set; }
        public string EntityName { get; set; }
        public bool IsHeader { get; set; }
        public bool ShowSearchTerm { get; set; }
        public bool ShowLinkToResultSearch { get; set; }
    }
}
