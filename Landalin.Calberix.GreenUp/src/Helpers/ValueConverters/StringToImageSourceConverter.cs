/*
 * Binding converter that takes a value's text as a file name and turns it into an image source;
 * the binding is one-way only, because ConvertBack throws NotSupportedException.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace Landalin.Calberix.GreenUp.Helpers.ValueConverters
{
    public class StringToImageSourceConverter : IValueConverter
    {  
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return ImageSource.FromFile(value.ToString());
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
