/*
 * Marks enum fields with display text: each constructor resolves its resource key through
 * TranslateExtension.ProvideValue(null) at construction time and stores the resulting string.
 */
using System;
using Landalin.Calberix.GreenUp.Helpers;

namespace Landalin.Calberix.GreenUp.Core.Attributes
{
    /// <summary>
    /// Classe de gestion des traduction des enums.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public class EnumTranslationAttribute : Attribute
    {
        public string Title;
        public string Translation;

        public EnumTranslationAttribute(string entryName)
        {
            // The one-argument form leaves Title null, and "as string" gives null if the provided
            // value is not a string.
            Translation = new TranslateExtension {Text = entryName}.ProvideValue(null) as string;
        }

        public EnumTranslationAttribute(string titleEntryName, string entryName)
        {
            Translation = new TranslateExtension {Text = entryName}.ProvideValue(null) as string;
            Title = new TranslateExtension {Text = titleEntryName}.ProvideValue(null) as string;
        }
    }
}
