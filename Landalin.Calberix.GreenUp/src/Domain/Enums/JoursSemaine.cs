/*
 * Numbers the weekdays from Lundi 1 to Dimanche 7, with Full at 0.
 */
namespace Landalin.Calberix.GreenUp.Domain.Enums
{
    public enum JoursSemaine
    {
        Full = 0,
        Lundi = 1,
        Mardi = 2,
        Mercredi = 3,
        Jeudi = 4,
        Vendredi = 5,
        Samedi = 6,
        Dimanche = 7
    }
}
