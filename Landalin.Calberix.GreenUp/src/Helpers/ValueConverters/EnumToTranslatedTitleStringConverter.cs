/*
 * Turns an enum value into the Title of its EnumTranslationAttribute. It falls back to the member
 * name when the attribute is absent, and to the raw value when no field matches.
 */
namespace Landalin.Calberix.GreenUp.Helpers.ValueConverters
{
    using System;
    using System.Globalization;
    using System.Reflection;
    using Core.Attributes;
    using Xamarin.Forms;

    public class EnumToTranslatedTitleStringConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            FieldInfo fieldInfo = value.GetType().GetRuntimeField(value.ToString());

            // A value whose ToString matches no field, such as an undefined number, is returned
            // unchanged rather than translated.
            if (fieldInfo == null)
                return value;

            EnumTranslationAttribute customAttribute = fieldInfo.GetCustomAttribute(typeof(EnumTranslationAttribute)) as EnumTranslationAttribute;

            // The Title property is read here rather than Translation, which sets this converter
            // apart from the plain translated-string one.
            if (customAttribute != null)
                return customAttribute.Title;

            return value.ToString();
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
