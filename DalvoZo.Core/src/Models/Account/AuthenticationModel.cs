/*
 * Carries an email and password pair as plain properties that do not notify.
 */
namespace DalvoZo.Core.Models.Account;

public sealed class AuthenticationModel : SimpleModel
{
    public string Email { get; set; }
    public string Password { get; set; }
}
