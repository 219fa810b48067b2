/*
 * Holds one subscription row's product data; only the check flag notifies, so a bound checkbox
 * reflects changes made in code.
 */
namespace DalvoZo.Core.Models.BackInStock;

public sealed class BackInStockSubscription : BaseModelWithId
{
    public int ProductId { get; set; }
    public string ProductName { get; set; }
    public string SeName { get; set; }

    private bool isItemCHecked;
    public bool IsItemCHecked { get => isItemCHecked; set { isItemCHecked = value; OnPropertyChanged(nameof(IsItemCHecked)); } }
}
