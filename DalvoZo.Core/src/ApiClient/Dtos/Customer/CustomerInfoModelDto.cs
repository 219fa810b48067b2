/*
 * Customer profile fields: email, first name, last name and phone number, all strings.
 */
namespace DalvoZo.Core.ApiClient.Dtos.Customer
{
    public sealed record CustomerInfoModelDto : ModelDto
    {
        public string Email { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string Phone { get; set; }
    }
}
