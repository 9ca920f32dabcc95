/*
 * Displays a NumeroTracabilite through its own ToString when it is bound to a view. Only one-way
 * binding is supported, since ConvertBack throws.
 */
namespace Landalin.Calberix.GreenUp.Helpers.ValueConverters
{
    using System;
    using System.Globalization;
    using Domain;
    using Xamarin.Forms;

    internal class BorneNumeroTracabiliteToStringValueConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The value is cast directly, so the binding must supply a NumeroTracabilite.
            return ((NumeroTracabilite)value).ToString();
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
