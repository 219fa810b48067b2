/*
 * Decides whether an invalid-email warning is shown, reading the text from the BorderlessEntry
 * passed as the converter parameter rather than from the bound value.
 */
using DalvoZo.Core.Controls;
using DalvoZo.Core.ViewModels;
using System;
using System.Globalization;
using System.Text.RegularExpressions;
using Xamarin.Forms;

namespace DalvoZo.Core.Converters
{
    public sealed class StringToValidEmailCheckConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The bound value must be a bool and the parameter the entry; otherwise the result is
            // false.
            if (value is not bool isEmptyCheck || parameter is not BorderlessEntry borderlessEntry)
            {
                return false;
            }

            var isInvalidEmail = !CheckValidEmail(borderlessEntry.Text);

            if (borderlessEntry.BindingContext is BaseViewModel baseViewModel)
            {
                // As a side effect, the entry's view model gets the validity flag on every
                // conversion.
                baseViewModel.IsInvalidEmail = isInvalidEmail;
            }

            // True only when the empty-check flag is false and the email is invalid.
            return (!isEmptyCheck) && isInvalidEmail;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return true;
        }

        static bool CheckValidEmail(string email)
        {
            // Null or empty text counts as valid.
            if (string.IsNullOrEmpty(email))
            {
                return true;
            }

            var regex = new Regex(@"^\w+([-+.']\w+)*@\w+([-.]\w+)*\.\w+([-.]\w+)*\z");

            return regex.IsMatch(email) && !email.EndsWith(".");
        }
    }
}
