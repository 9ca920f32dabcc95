namespace Landalin.Calberix.GreenUp.Domain.Enums
{
    /// <summary>
    /// Values 0 and 1 are explicit; any other integer cast to this enum matches neither member.
    /// </summary>
    public enum EtatBorne
    {
        Inactif = 0,
        Actif = 1
    }
}
