/*
 * Formats a BorneFirmwareVersion as major.minor.build, each part padded to at least two digits.
 * Null or any other type gives an empty string, and converting back is not supported.
 */
using System;
using System.Globalization;
using Landalin.Calberix.GreenUp.Domain;
using Xamarin.Forms;
using Landalin.Calberix.GreenUp.Helpers.Enum;
using Landalin.Calberix.GreenUp.Core.Attributes;

namespace Landalin.Calberix.GreenUp.Helpers.ValueConverters
{
    internal class BorneFirmwareVersionToStringValueConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) 
        {
            var bFV = value as BorneFirmwareVersion;

            if (bFV == null)
                return string.Empty;
			
            // For example, versions 1, 2 and 15 give "01.02.15".
            return $"{bFV.MajorVersion:00}.{bFV.MinorVersion:00}.{bFV.BuildVersion:00}";
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) 
        {
			throw new NotImplementedException();
        }
    }
}
