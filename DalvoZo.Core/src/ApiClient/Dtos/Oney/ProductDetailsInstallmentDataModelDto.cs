/*
 * Describes one instalment plan: down payment, total cost, instalment count and the remaining
 * payment amounts.
 */
using System.Collections.Generic;

namespace DalvoZo.Core.ApiClient.Dtos.Oney;

public sealed record ProductDetailsInstallmentDataModelDto : BaseDto
{
    public decimal DownPayment { get; set; }

    public decimal TotalCost { get; set; }

    public int InstallmentNumbers { get; set; }

    /// <summary>
    /// Starts as an empty list.
    /// </summary>
    public IList<decimal> RemainingInstallmentPayments { get; set; } = new List<decimal>();
}
