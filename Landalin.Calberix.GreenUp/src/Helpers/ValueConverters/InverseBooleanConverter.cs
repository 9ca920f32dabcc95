/*
 * Negates a bound boolean in both directions of the binding. A null source value converts to
 * false.
 */
namespace Landalin.Calberix.GreenUp.Helpers.ValueConverters
{
    using System;
    using System.Globalization;
    using Xamarin.Forms;

    public class InverseBooleanConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null)
            {
                return false;
            }

            return !(bool)value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // ConvertBack casts directly, so the value coming back from the view must be a bool.
            return !(bool)value;
        }
    }
}
