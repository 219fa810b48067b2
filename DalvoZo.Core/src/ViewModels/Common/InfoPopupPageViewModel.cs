/*
 * Holds the text shown by an info popup. The constructor copies the given string into Info, and
 * Info's setter raises a property-change notification, so a bound view picks up each new value.
 */
using DalvoZo.Core.Views.Common;
using Xamarin.Essentials;

namespace DalvoZo.Core.ViewModels.Common
{
    public sealed class InfoPopupPageViewModel : BaseViewModel
    {
        #region Fields

        private string info;

        #endregion

        #region Constructor

        public InfoPopupPageViewModel(string text) : base(true)
        {
            Info = text;
        }

        #endregion

        #region Properties

        public string Info
        {
            get => info;
            set
            {
                info = value;
                OnPropertyChanged();
            }
        }
        
        #endregion
    }
}
