using DalvoZo.Core.ViewModels.Checkout;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DalvoZo.Core.Views.Checkout
{
    /// <summary>  
    /// Класс страницы CheckoutPage  
    /// Реализует методы событий страницы  
    /// </summary> 
    public sealed partial class CheckoutPage : BaseContentPage<CheckoutPageViewModel>   
    {      
        #region Constructor
        /// <summary>  
        /// Конструктор страницы  
        /// </summary> 
        public CheckoutPage()
        {
            // инициализация компонентов страницы
            InitializeComponent();
        }
        #endregion
    }
}
