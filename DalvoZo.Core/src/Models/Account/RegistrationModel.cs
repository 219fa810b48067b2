/*
 * Holds registration input; only the consent flag raises PropertyChanged, so a binding to it
 * updates when code sets it, while the three strings do not.
 */
namespace DalvoZo.Core.Models.Account;

public sealed class RegistrationModel : SimpleModel
{
    public string Email { get; set; }
    public string Password { get; set; }
    public string ConfirmPassword { get; set; }

    private bool isCheckedGdprConsent;
    public bool IsCheckedGdprConsent
    {
        get { return isCheckedGdprConsent; }
        set
        {
            isCheckedGdprConsent = value;
            OnPropertyChanged(nameof(IsCheckedGdprConsent));
        }
    }
}
