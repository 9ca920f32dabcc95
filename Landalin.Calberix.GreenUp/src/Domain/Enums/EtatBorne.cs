namespace Landalin.Calberix.GreenUp.Domain.Enums
{
    /// <summary>
    /// Values 0 and 1 are explicit; any other integer cast to this enum matches neither member.
    /// </summary>
    public enum EtatBorne
    {
        Inactif = 0,
        Actif = 1,

        /// <summary>
        /// Set by the app, never sent by a station: the state of a station in firmware-update mode.
        /// </summary>
        Inconnu = 0xFF
    }
}
