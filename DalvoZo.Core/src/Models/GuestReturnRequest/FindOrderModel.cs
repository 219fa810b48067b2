/*
 * Search input for a guest's order: an order number plus an email or phone number. Two notifying
 * flags choose which contact field is used.
 */
namespace DalvoZo.Core.Models.GuestReturnRequest;

public sealed class FindOrderModel : SimpleModel
{
    public string CustomOrderNumber { get; set; }
    public string CustomerEmail { get; set; }
    public string CustomerPhoneNumber { get; set; }

    /// <summary>
    /// The two flags are independent booleans, and nothing in this class stops both or neither from
    /// being set.
    /// </summary>
    private bool findOrderUsingEmail;
    public bool FindOrderUsingEmail { get => findOrderUsingEmail; set { findOrderUsingEmail = value; OnPropertyChanged(nameof(FindOrderUsingEmail)); } }

    private bool findOrderUsingPhoneNumber;
    public bool FindOrderUsingPhoneNumber { get => findOrderUsingPhoneNumber; set { findOrderUsingPhoneNumber = value; OnPropertyChanged(nameof(FindOrderUsingPhoneNumber)); } }
}
