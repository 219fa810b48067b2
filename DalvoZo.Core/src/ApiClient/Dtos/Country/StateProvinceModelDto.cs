/*
 * A state or province with numeric Id and Name, declared here because the record derives from
 * BaseDto.
 */
namespace DalvoZo.Core.ApiClient.Dtos.Country
{
    public sealed record StateProvinceModelDto : BaseDto
    {
        public int Id { get; set; }
        public string Name { get; set; }
    }
}
