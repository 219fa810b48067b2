/*
 * Lists instalment options and the chosen id; that id is not synced with each option's IsSelected.
 */
using System.Collections.Generic;

namespace DalvoZo.Core.Models.Address;

public sealed class PublicPaymentModel : SimpleModel
{
    public List<InstalmentModel> Installments { get; set; }
    public string SelectedInstallmentId { get; set; }
}
