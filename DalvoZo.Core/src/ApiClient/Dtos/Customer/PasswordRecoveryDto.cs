/*
 * Carries an email for password recovery, a result string, and whether a captcha is displayed.
 */
using DalvoZo.Core.ApiClient.Dtos.Common;

namespace DalvoZo.Core.ApiClient.Dtos.Customer
{
    public sealed record PasswordRecoveryDto : ModelDto
    {
        public string Email { get; set; }
        public string Result { get; set; }
        public bool DisplayCaptcha { get; set; }
    }
}
