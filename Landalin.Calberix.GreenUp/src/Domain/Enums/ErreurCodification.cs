/*
 * Lists the error codes a charging station can report, as returned by
 * IBluetoothProvider.GetErrorCodificationBorne. Each non-zero member carries an EnumTranslation
 * attribute with a title resource key and a description resource key, used to show the error to
 * the user.
 */
using Landalin.Calberix.GreenUp.Core.Attributes;

namespace Landalin.Calberix.GreenUp.Domain.Enums
{
    public enum ErreurCodification
    {
        /// <summary>
        /// Zero means no error. It is the only member without EnumTranslation, so it has no title
        /// or description key.
        /// </summary>
        NoError = 0x0,

        /// <summary>
        /// Codes 0x01 to 0x0C run without gaps. A new code placed after them must not clash with
        /// 0xFF at the end.
        /// </summary>
        [EnumTranslation("Error_ProblemVerrouillage_Title", "Error_ProblemVerrouillage_Description")]
        ProblemeVerrouillage = 0x01,

        [EnumTranslation("Error_ProblemeDeverrouillage_Title", "Error_ProblemeDeverrouillage_Description")]
        ProblemeDeverrouillage = 0x02,

        [EnumTranslation("Error_CP_CourtCircuit_Title", "Error_CP_CourtCircuit_Description")]
        CP_CourtCircuit = 0x03,

        [EnumTranslation("Error_CP_CourtCircuitCoteBorne_Title", "Error_CP_CourtCircuitCoteBorne_Description")]
        CP_CourtCircuitCoteBorne = 0x04,

        [EnumTranslation("Error_ContacteurDOMProblemeOuverture_Title", "Error_ContacteurDOMProblemeOuverture_Description")]
        ContacteurDOMProblemeOuverture = 0x05,

        [EnumTranslation("Error_ContacteurDOMProblemeFermeture_Title", "Error_ContacteurDOMProblemeFermeture_Description")]
        ContacteurDOMProblemeFermeture = 0x06,

        [EnumTranslation("Error_ContacteurEVPlugProblemeOuverture_Title", "Error_ContacteurEVPlugProblemeOuverture_Description")]
        ContacteurEVPlugProblemeOuverture = 0x07,

        [EnumTranslation("Error_ContacteurEVPlugProblemeFermeture_Title", "Error_ContacteurEVPlugProblemeFermeture_Description")]
        ContacteurEVPlugProblemeFermeture = 0x08,

        [EnumTranslation("Error_AbsenceDiodCoteVE_Title", "Error_AbsenceDiodCoteVE_Description")]
        AbsenceDiodCoteVE = 0x09,

        [EnumTranslation("Error_SurchargeEVPlug_Title", "Error_SurchargeEVPlug_Description")]
        SurchargeEVPlug = 0x0A,

        [EnumTranslation("Error_SurchargeDOM_Title", "Error_SurchargeDOM_Description")]
        SurchageDOM = 0x0B,

        [EnumTranslation("Error_CoupureCourant_Title", "Error_CoupureCourant_Description")]
        CoupureCourant = 0x0C,

        /// <summary>
        /// 0xFF stands apart from the 0x01–0x0C run. EtatBorne uses the same value for Inconnu, the
        /// state the app sets for a station in firmware-update mode.
        /// </summary>
        [EnumTranslation("Error_WaitingFirmwareUpdate_Title", "Error_WaitingFirmwareUpdate_Description")]
        WaitingFirmwareUpdate = 0xFF,
    }
}
