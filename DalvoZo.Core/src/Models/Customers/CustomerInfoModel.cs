/*
 * The customer's first name, last name, email and phone, all as plain settable strings.
 */
namespace DalvoZo.Core.Models.Customers;

public sealed class CustomerInfoModel : SimpleModel
{
    public string FirstName { get; set; }
    public string LastName { get; set; }
    public string Email { get; set; }
    public string Phone { get; set; }
}
