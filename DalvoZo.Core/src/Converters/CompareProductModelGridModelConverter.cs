/*
 * Combines two multi-binding values into one CompareProductModelGridModel so a single object can
 * carry both. The model comes from the first value and the Grid from the second. A null in either
 * slot yields null, and a value of the wrong type becomes a null property. Converting back is not
 * supported.
 */
using DalvoZo.Core.Models.Products;
using System;
using System.Globalization;
using Xamarin.Forms;

namespace DalvoZo.Core.Converters
{
    public sealed class CompareProductModelGridModelConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            if (values[0] is null || values[1] is null || values.Length != 2)
                return null;

            return new CompareProductModelGridModel
            {
                CompareProductModel = values[0] as CompareProductModel,
                Grid = values[1] as Grid
            };
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
