/*
 * Turns an enum value into the Translation key of its EnumTranslationAttribute for display. It
 * falls back to the member name when the attribute is absent, and to the raw value when no field
 * matches.
 */
namespace Landalin.Calberix.GreenUp.Helpers.ValueConverters
{
    using System;
    using System.Globalization;
    using System.Reflection;
    using Core.Attributes;
    using Xamarin.Forms;

    internal class EnumToTranslatedStringConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            FieldInfo fieldInfo = value.GetType().GetRuntimeField(value.ToString());

            // A value with no member of that name, such as a number outside the enum, has no field
            // and is returned unchanged.
            if (fieldInfo == null)
                return value;

            EnumTranslationAttribute customAttribute = fieldInfo.GetCustomAttribute(typeof(EnumTranslationAttribute)) as EnumTranslationAttribute;

            if (customAttribute != null)
                return customAttribute.Translation;

            return value.ToString();
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }

}
