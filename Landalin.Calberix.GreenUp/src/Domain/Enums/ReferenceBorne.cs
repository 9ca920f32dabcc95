/*
 * Lists station product references returned by IBluetoothProvider.GetReferenceBorne. Each member's
 * integer value is its reference number. Its EnumTranslation pairs a six-digit string form of that
 * number with a resource key for the label.
 */
using Landalin.Calberix.GreenUp.Core.Attributes;

namespace Landalin.Calberix.GreenUp.Domain.Enums
{
    public enum ReferenceBorne
    {
        /// <summary>
        /// The first attribute argument repeats the value with a leading zero, so 59000 becomes
        /// "059000". An integer cannot keep that zero, so the display text lives in the string, and
        /// the two must be kept in step when a reference is added.
        /// </summary>
        [EnumTranslation("059000", "ReferenceBorne_P37_31_poste")]
        P37_31_poste = 59000,
        [EnumTranslation("059001", "ReferenceBorne_P74_31_poste")]
        P74_31_poste = 59001,
        [EnumTranslation("059002", "ReferenceBorne_P22_31_poste")]
        P22_31_poste = 59002,
        [EnumTranslation("059003", "ReferenceBorne_P37_231_poste")]
        P37_231_poste = 59003,
        [EnumTranslation("059004", "ReferenceBorne_P74_231_poste")]
        P74_231_poste = 59004,
        [EnumTranslation("059010", "ReferenceBorne_M37_231_poste")]
        M37_231_poste = 59010,
        [EnumTranslation("059011", "ReferenceBorne_M2x37_232_poste")]
        M2x37_232_poste = 59011,
        [EnumTranslation("059012", "ReferenceBorne_M74_231_poste")]
        M74_231_poste = 59012,
        [EnumTranslation("059013", "ReferenceBorne_M74_232_postes")]
        M74_232_postes = 59013,
        [EnumTranslation("059014", "ReferenceBorne_M22_231_poste")]
        M22_231_poste = 59014,
        [EnumTranslation("059015", "ReferenceBorne_M22_232_postes")]
        M22_232_postes = 59015,

        /// <summary>
        /// Schuko variants start here at 59030. The values skip numbers (59030, 59035, then 59041
        /// to 59049), so code must not treat the references as one consecutive range.
        /// </summary>
        [EnumTranslation("059030", "ReferenceBorne_P37_23_schuko1_poste")]
        P37_23_schuko1_poste = 59030,
        [EnumTranslation("059035", "ReferenceBorne_P74_23_schuko1_poste")]
        P74_23_schuko1_poste = 59035,
        [EnumTranslation("059041", "ReferenceBorne_M37_231_poste_schuko")]
        M37_231_poste_schuko = 59041,
        [EnumTranslation("059042", "ReferenceBorne_M2x37_232_poste_schuko")]
        M2x37_232_poste_schuko = 59042,
        [EnumTranslation("059043", "ReferenceBorne_M74_231_poste_schuko")]
        M74_231_poste_schuko = 59043,
        [EnumTranslation("059044", "ReferenceBorne_M74_232_postes_schuko")]
        M74_232_postes_schuko = 59044,
        [EnumTranslation("059048", "ReferenceBorne_M22_231_poste_schuko")]
        M22_231_poste_schuko = 59048,
        [EnumTranslation("059049", "ReferenceBorne_M22_232_postes_schuko")]
        M22_232_postes_schuko = 59049
    }
}
