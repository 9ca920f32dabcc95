using Landalin.Calberix.GreenUp.Core.Attributes;

namespace Landalin.Calberix.GreenUp.Domain.Enums
{
    /// <summary>
    /// Langage utilisé par l'application.
    /// Les traductions des chaînes de caractères disponibles sont définies dans le fichier <see cref="Translation.resx"/>
    /// </summary>
    public enum AvailableLanguages
    {
        /// <summary>
        /// Anglais (anglais UK)
        /// </summary>
        [EnumTranslation("Lang_En")]
        en,
        /// <summary>
        /// Français
        /// </summary>
        [EnumTranslation("Lang_Fr")]
        fr,
        /// <summary>
        /// Espagnol
        /// </summary>
        [EnumTranslation("Lang_Es")]
        es,
        /// <summary>
        /// Italien
        /// </summary>
        [EnumTranslation("Lang_It")]
        it,
        /// <summary>
        /// Portugais 
        /// </summary>
        [EnumTranslation("Lang_Pt")]
        pt,
        /// <summary>
        /// Néerlandais
        /// </summary>
        [EnumTranslation("Lang_Nl")]
        nl,
    }
}
