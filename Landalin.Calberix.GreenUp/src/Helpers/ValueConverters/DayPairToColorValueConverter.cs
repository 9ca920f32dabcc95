/*
 * Makes the same white or grey choice as the byte-day converter, but reads a dictionary of days to
 * flags. A day counts as selected only when its flag is true.
 */
namespace Landalin.Calberix.GreenUp.Helpers.ValueConverters
{
    using System;
    using System.Globalization;
    using System.Linq;
    using System.Collections.Generic;
    using Domain.Enums;
    using Xamarin.Forms;

    public class DayPairToColorValueConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            JoursSemaine selectValue = (JoursSemaine)parameter;
            
            // A day that is present with false, or absent from the dictionary, gives grey. The
            // parameter must be a JoursSemaine.
            return ((Dictionary<JoursSemaine, bool>)value).Where(d => d.Value).Select(p => p.Key).Any(b => b == selectValue) ? Color.White : Color.Gray;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
