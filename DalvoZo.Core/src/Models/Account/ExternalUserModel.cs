/*
 * Holds an external user's id, email, name and first name as plain, non-notifying strings.
 */
namespace DalvoZo.Core.Models.Account;

public sealed class ExternalUserModel : SimpleModel
{
    public string Id { get; set; }
    public string Email { get; set; }
    public string Name { get; set; }
    public string FirstName { get; set; }
}
