/*
 * A record DTO pairing a slug with the id and name of the entity it belongs to.
 */
namespace DalvoZo.Core.ApiClient.Dtos.UrlRecord
{
    public sealed record UrlRecordDto : EntityModelDto
    {
        public int EntityId { get; set; }
        public string EntityName { get; set; }
        public string Slug { get; set; }
    }
}
