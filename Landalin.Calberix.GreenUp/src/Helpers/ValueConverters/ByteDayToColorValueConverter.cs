/*
 * Colours a weekday control white when the bound JoursSemaine array contains the day passed as
 * converter parameter, and grey otherwise.
 */
namespace Landalin.Calberix.GreenUp.Helpers.ValueConverters
{
    using System;
    using System.Globalization;
    using System.Linq;
    using Domain.Enums;
    using Xamarin.Forms;

    public class ByteDayToColorValueConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            JoursSemaine selectValue = (JoursSemaine)parameter;

            // An empty array gives grey. Both value and parameter are cast directly, so they must
            // be a JoursSemaine array and a JoursSemaine.
            return ((JoursSemaine[])value).Any(b => b == selectValue) ? Color.White : Color.Gray;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
