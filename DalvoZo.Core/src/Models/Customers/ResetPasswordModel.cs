/*
 * Holds a new password and its confirmation. Nothing here checks that they match.
 */
namespace DalvoZo.Core.Models.Customers;

public sealed class ResetPasswordModel : SimpleModel
{
    public string NewPassword { get; set; }
    public string ConfirmNewPassword { get; set; }
}
