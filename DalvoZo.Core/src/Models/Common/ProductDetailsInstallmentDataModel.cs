/*
 * One installment plan with the down payment, total cost, number of installments and the remaining
 * payments as display strings.
 */
using System.Collections.Generic;

namespace DalvoZo.Core.Models.Common;

public sealed class ProductDetailsInstallmentDataModel : SimpleModel
{
    public string DownPayment { get; set; }
    public string TotalCost { get; set; }
    public int InstallmentNumbers { get; set; }
    public List<string> RemainingInstallmentPayments { get; set; }
}
