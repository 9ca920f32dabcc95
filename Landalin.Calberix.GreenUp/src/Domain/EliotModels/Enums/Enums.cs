using Landalin.Calberix.GreenUp.Core.Attributes;

namespace Landalin.Calberix.GreenUp.Domain.EliotModels.Enums
{
    /// <summary>
    /// Type Plante existant pour l'API Eliot. 
    /// </summary>
    public enum PlantType
    {
        /// <summary>
        /// Hôpital.
        /// </summary>
        [EnumTranslation("Enum_PlantType_Hospital")]
        Hospital,

        /// <summary>
        /// Hôtel.
        /// </summary>
        [EnumTranslation("Enum_PlantType_Hotel")]
        Hotel,

        /// <summary>
        /// Maison.
        /// </summary>
        [EnumTranslation("Enum_PlantType_House")]
        House,

        /// <summary>
        /// Bureau.
        /// </summary>
        [EnumTranslation("Enum_PlantType_Office")]
        Office
    }

    /// <summary>
    /// Action requise sur les CGU.
    /// </summary>
    public enum RequiredAction
    {
        /// <summary>
        /// No explicit values are given: None is 0, Update 1 and Consent 2, and None is the
        /// default. Reordering the members changes the numbers.
        /// </summary>
        None,
        Update,
        Consent
    }
}
