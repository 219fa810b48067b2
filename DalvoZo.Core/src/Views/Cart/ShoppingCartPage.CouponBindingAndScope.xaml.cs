/*
 * Static helpers read and write a discount model's coupon code with null checks, and each getter
 * pairs its value with a success flag; a separate holder keeps the page and an array of parent
 * values together.
 */
using DalvoZo.Core.Infrastructure.Bridge;
using DalvoZo.Core.Infrastructure.Operations;
using DalvoZo.Core.Models.Base;
using DalvoZo.Core.Models.Cart;
using DalvoZo.Core.Models.Discount;
using DalvoZo.Core.Services.Cart;
using DalvoZo.Core.ViewModels.Cart;
using System.ComponentModel.Design;
using DalvoZo.Core.Enums;
using DalvoZo.Core.Extensions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;


namespace DalvoZo.Core.Views.Cart;

[XamlCompilation(XamlCompilationOptions.Compile)]
public sealed partial class ShoppingCartPage : BaseContentPage<ShoppingCartPageViewModel> {
    private sealed class CouponCodeBinding {
        /// <summary>
        /// Success is reported as true even when the model is null.
        /// </summary>
        private static (DiscountInfoModel, bool) GetDiscountInfo(DiscountInfoModel a) {
            return new(a, true);
        }

        /// <summary>
        /// For a null model the default tuple (null, false) is returned, so callers can tell a
        /// missing model apart from a null code.
        /// </summary>
        private static (string, bool) GetCouponCode(DiscountInfoModel a) {
	        DiscountInfoModel b = a;
            if( a != null) {
                return ( b.CouponCode, true);
            }
            return default;
        }

        /// <summary>
        /// When the model is null the new code is dropped without any error.
        /// </summary>
        private static void SetCouponCode(DiscountInfoModel a, string b) {
	        DiscountInfoModel c = a;
            if( a != null) {
                c.CouponCode = b;
                return;
            }
        }

        private static object GetSource(DiscountInfoModel a) {
	        return a;
        }
    }

    private sealed class TemplateScope {
        internal object[] parentValues;
        internal ShoppingCartPage root;
    }
}
