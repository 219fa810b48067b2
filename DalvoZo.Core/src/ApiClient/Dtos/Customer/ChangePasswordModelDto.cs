/*
 * Carries the old password, the new password and its confirmation entry for a password change.
 */
namespace DalvoZo.Core.ApiClient.Dtos.Customer;

public sealed record ChangePasswordModelDto : ModelDto
{
	public string OldPassword { get; set; }
	public string NewPassword { get; set; }
	public string ConfirmNewPassword { get; set; }
}
