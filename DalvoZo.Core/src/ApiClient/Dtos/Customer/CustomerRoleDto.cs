/*
 * Record carrying a customer role's name and numeric identifier.
 */
namespace DalvoZo.Core.ApiClient.Dtos.Customer
{
    public sealed record CustomerRoleDto
    {
        public string CustomerRoleName { get; set; }
        public int CustomerRoleId { get; set; }
    }
}
