/*
 * Shows a byte array as uppercase hexadecimal with no separators, so {0x0A, 0xFF} displays as
 * "0AFF". Converting back is not supported.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace Landalin.Calberix.GreenUp.Helpers.ValueConverters
{
    public class ByteToHexStringValueConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) 
        {
            // A null array displays as an empty string, because ToHexString returns string.Empty
            // for null.
            return ((byte[]) value).ToHexString();
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) 
        {
			throw new NotImplementedException();
        }
    }
}
