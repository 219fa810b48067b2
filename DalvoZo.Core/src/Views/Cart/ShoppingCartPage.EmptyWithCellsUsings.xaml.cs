using DalvoZo.Core.Enums.Products;
using DalvoZo.Core.Extensions;
using DalvoZo.Core.Helpers;
using DalvoZo.Core.Models.Products;
using DalvoZo.Core.ViewModels.Cart;
using DalvoZo.Core.Views.Common.Cells;

namespace DalvoZo.Core.Views.Cart
{
    public sealed partial class ShoppingCartPage : BaseContentPage<ShoppingCartPageViewModel>
    {

    }
}
