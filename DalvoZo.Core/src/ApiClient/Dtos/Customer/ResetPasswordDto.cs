/*
 * New password and its confirmation, sent as two separate strings.
 */
namespace DalvoZo.Core.ApiClient.Dtos.Customer
{
    public sealed record ResetPasswordDto : ModelDto
    {
        public string NewPassword { get; set; }
        public string ConfirmNewPassword { get; set; }
    }
}
