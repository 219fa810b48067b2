/*
 * Carries the current password and the new password entered twice. Nothing here compares the two
 * entries.
 */
namespace DalvoZo.Core.Models.Customers;

public sealed class ChangePasswordModel : SimpleModel
{
    public string CurrentPassword { get; set; }
    public string NewPassword { get; set; }
    public string ConfirmNewPassword { get; set; }
}
