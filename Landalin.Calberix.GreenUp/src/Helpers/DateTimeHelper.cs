/*
 * Converts System.DayOfWeek values to the matching JoursSemaine members, Monday to Lundi through
 * Sunday to Dimanche.
 */
using System;
using Landalin.Calberix.GreenUp.Domain.Enums;

namespace Landalin.Calberix.GreenUp.Helpers
{
    public static class DateTimeHelper 
    {

        /// <summary>
        /// Each day is mapped by name, not by number, so the JoursSemaine numeric values need not
        /// follow the Sunday-first numbering of DayOfWeek.
        /// </summary>
        public static JoursSemaine ToDayOfWeek(this DayOfWeek dayOfWeek)
        {
            switch (dayOfWeek)
            {
                case DayOfWeek.Monday:
                    return JoursSemaine.Lundi;
                case DayOfWeek.Tuesday:
                    return JoursSemaine.Mardi;
                case DayOfWeek.Wednesday:
                    return JoursSemaine.Mercredi;
                case DayOfWeek.Thursday:
                    return JoursSemaine.Jeudi;
                case DayOfWeek.Friday:
                    return JoursSemaine.Vendredi;
                case DayOfWeek.Saturday:
                    return JoursSemaine.Samedi;
                case DayOfWeek.Sunday:
                    return JoursSemaine.Dimanche;
                default:
                    // Reached only for integers cast to DayOfWeek outside its seven defined
                    // values, such as (DayOfWeek)7.
                    throw new ArgumentException("Argument is not a DayOfWeek");
            }
        }

    }
}
