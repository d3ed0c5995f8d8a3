/*
 * WPF value converter that negates a bool for a binding, and can hand the negated value on to
 * another converter passed as the ConverterParameter; ConvertBack is not supported and returns
 * null.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace AlviRel.Converters
{
    public class BoolInverterConverter : IValueConverter
    {
        public Object Convert(Object value, Type targetType, Object parameter, CultureInfo culture)
        {
            if (parameter is IValueConverter innerConverter)
            {
                // When chaining, a non-bool value becomes an inverted presence flag: null turns
                // into a new object and anything else turns into null, so the inner converter sees
                // the opposite.
                if (value is bool boolvalue) value = !boolvalue;
                else value = value == null ? new object() : null;

                return innerConverter.Convert(value, targetType, null, culture);
            }
            else if (value is bool boolvalue) return !boolvalue;

            // A non-bool value without an inner converter yields UnsetValue, so WPF uses the
            // binding's fallback.
            return DependencyProperty.UnsetValue;
        }

        public Object ConvertBack(Object value, Type targetType, Object parameter, CultureInfo culture)
        {
            return null;
        }
    }
}
