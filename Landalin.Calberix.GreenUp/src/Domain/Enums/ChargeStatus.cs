using Landalin.Calberix.GreenUp.Domain.Exceptions.Eliot;

namespace Landalin.Calberix.GreenUp.Domain.Enums
{
    /// <summary>
    /// Values jump from 0x05 to 0x10, and the two error states sit apart at 0x10 and 0x11.
    /// </summary>
    public enum ChargeStatus
    {
        NonConnecte = 0x00,
        BrancheEnAttente_StartStop = 0x01,
        BrancheEnAttente_Externe = 0x02,
        BrancheEnAttente_VE = 0x03,
        EnCharge = 0x04,
        ChargeTerminee = 0x05,
        ErreurResetable = 0x10,
        ErreurNonResetable = 0x11,

        /// <summary>
        /// Set by the app, never sent by a station: the status of a station in firmware-update mode.
        /// </summary>
        Inconnu = 0xFF
    }
}
