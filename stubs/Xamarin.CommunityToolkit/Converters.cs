// Stand-in for Xamarin.CommunityToolkit (not served by NuGet): the value converters the pages use.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Xamarin.CommunityToolkit.Helpers;
using Xamarin.Forms;

namespace Xamarin.CommunityToolkit.Converters
{
    public abstract class BaseConverterOneWay : IValueConverter
    {
        public abstract object Convert(object value, Type targetType, object parameter, CultureInfo culture);

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => throw new NotSupportedException();
    }

    public class InvertedBoolConverter : IValueConverter
    {
        /// <summary>
        /// A value that is not a bool, null included, gives true here; the library's
        /// InvertedBoolConverter throws ArgumentException for it, in both directions.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) => !(value is true);

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => !(value is true);
    }

    public class IsNotNullOrEmptyConverter : BaseConverterOneWay
    {
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
            => value is string text ? !string.IsNullOrWhiteSpace(text) : value != null;
    }

    public class IsNullOrEmptyConverter : BaseConverterOneWay
    {
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
            => value is string text ? string.IsNullOrWhiteSpace(text) : value == null;
    }

    public class ListIsNotNullOrEmptyConverter : BaseConverterOneWay
    {
        /// <summary>
        /// A non-null value that is not IEnumerable gives false here, where the library throws
        /// ArgumentException.
        /// </summary>
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
            => value is IEnumerable list && list.GetEnumerator().MoveNext();
    }

    public class EqualConverter : BaseConverterOneWay
    {
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture) => Equals(value, parameter);
    }

    public class NotEqualConverter : BaseConverterOneWay
    {
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture) => !Equals(value, parameter);
    }

    public class BoolToObjectConverter : BaseConverterOneWay
    {
        public object TrueObject { get; set; }

        public object FalseObject { get; set; }

        /// <summary>
        /// A value that is not a bool gives FalseObject here, where the library throws
        /// ArgumentException.
        /// </summary>
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
            => value is true ? TrueObject : FalseObject;
    }

    /// <summary>True when the enum value is one of TrueValues (or, with none listed, equals the parameter).</summary>
    public class EnumToBoolConverter : BaseConverterOneWay
    {
        public IList<Enum> TrueValues { get; } = new List<Enum>();

        /// <summary>
        /// A value that is not an enum gives false here, where the library throws
        /// ArgumentException.
        /// </summary>
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
            => value is Enum enumValue && (TrueValues.Count > 0 ? TrueValues.Contains(enumValue) : Equals(enumValue, parameter));
    }

    /// <summary>True when the value lies within [MinValue, MaxValue]; a null bound is open.</summary>
    public class IsInRangeConverter : BaseConverterOneWay
    {
        public object MinValue { get; set; }

        public object MaxValue { get; set; }

        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null)
                return false;
            var boundType = (MinValue ?? MaxValue)?.GetType() ?? value.GetType();
            var comparable = value.GetType() == boundType ? value : System.Convert.ChangeType(value, boundType, culture);
            return (MinValue == null || Comparer.Default.Compare(comparable, MinValue) >= 0)
                && (MaxValue == null || Comparer.Default.Compare(comparable, MaxValue) <= 0);
        }
    }

    /// <summary>Runs the value through each converter in turn.</summary>
    public class MultiConverter : List<IValueConverter>, IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
            => this.Aggregate(value, (current, converter) => converter.Convert(current, targetType, parameter, culture));

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => throw new NotSupportedException();
    }

    /// <summary>Turns the bound bools into one bool, by ConditionType.</summary>
    public class VariableMultiValueConverter : IMultiValueConverter
    {
        public MultiBindingCondition ConditionType { get; set; }

        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            if (values == null || values.Length == 0 || !values.All(value => value is bool))
                return false;
            var trueCount = values.Count(value => value is true);
            return ConditionType switch
            {
                MultiBindingCondition.All => trueCount == values.Length,
                MultiBindingCondition.Any => trueCount > 0,
                _ => trueCount == 0
            };
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture) => throw new NotSupportedException();
    }
}
