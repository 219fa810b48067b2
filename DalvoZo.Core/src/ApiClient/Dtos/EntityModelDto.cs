/*
 * Abstract ModelDto base that adds an integer Id for DTOs with a numeric identifier.
 */
namespace DalvoZo.Core.ApiClient.Dtos
{
    public abstract record EntityModelDto : ModelDto
    {
        public int Id { get; set; }
    }
}
