/*
 * A review type with name and description, plus flags for whether it is required and visible to
 * all customers.
 */
namespace DalvoZo.Core.ApiClient.Dtos.Catalog
{
    public sealed record ReviewTypeModelDto : EntityModelDto
    {
        public string Name { get; set; }
        public string Description { get; set; }
        public bool IsRequired { get; set; }
        public bool VisibleToAllCustomers { get; set; }
    }
}
