/*
 * Holds one charging schedule and converts it to and from the planning register payload: start
 * days, '#' (35), start hour, start quarter, end days, '#', end hour, end quarter, intensity. A
 * time is an hour 0–23 plus a quarter 0–3 of 15 minutes. BuildBytes fills in a missing start day
 * and always recomputes the end days. It writes both back to the properties before encoding.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Landalin.Calberix.GreenUp.Domain.BluetoothCommand.Base;
using Landalin.Calberix.GreenUp.Domain.Enums;
using Landalin.Calberix.GreenUp.Helpers;

namespace Landalin.Calberix.GreenUp.Domain
{
    public class BornePlanning : BornePropertyBase<BornePlanning>
    {
        public override CodesRegistre BluetoothRegistre { get; } = CodesRegistre.ValeurPlanning;

        private const byte Separator = 35; //le séparateur c'est #
        public JoursSemaine[] JoursDebut { get; set; }
        public byte HeureDebut { get; set; }
        public byte QuartHeureDebut { get; set; }
        public JoursSemaine[] JoursFin { get; set; }
        public byte HeureFin { get; set; }
        public byte QuartHeureFin { get; set; }
        public byte Intensite { get; set; }
        public bool FullCharge { get; set; }
        public bool IsActive { get; set; }
        public bool IsRepeated => JoursDebut.Count() > 1;
        public List<byte> ListeIntensites { get; set; }

        /// <summary>
        /// Gives today if it is a start day whose start time has not passed (07:45 still counts at
        /// 07:45). Otherwise it gives the next start day by enum value, wrapping to the lowest;
        /// with no start days it gives today.
        /// </summary>
        public JoursSemaine NextDayToCharge
        {
            get
            {
                var today = DateTime.Now;
                var dayOfToday = today.DayOfWeek;
                var timeOfToday = today.TimeOfDay;
                var dayOfTodayJourSemaine = DayOfWeekToJoursSemaine(dayOfToday);

                if (JoursDebut?.Length == 0)
                    return dayOfTodayJourSemaine;

                var days = JoursDebut.OrderBy(item => item).ToArray();

                if (days.Any(j => j == dayOfTodayJourSemaine) && timeOfToday <= GetHeureDebutTimeSpan())
                    return days.First(j => j == dayOfTodayJourSemaine);

                if (!days.Any(j => j > dayOfTodayJourSemaine))
                    return days.First();

                return days.First(j => j > dayOfTodayJourSemaine);
            }
        }

        public BornePlanning()
        {
            JoursDebut = new JoursSemaine[] { };
            JoursFin = new JoursSemaine[] { };
        }

        /// <summary>
        /// Returns null without a '#', otherwise a new instance, leaving this one untouched; the
        /// two bytes after the first '#' must exist.
        /// </summary>
        public override BornePlanning BuildFromBytes(byte[] data)
        {
            if (!data.Contains(Separator))
                return null;

            var planning = new BornePlanning { };

            var joursDebut = new List<JoursSemaine>();
            var i = 0;
            while (data[i] != Separator)
            {
                joursDebut.Add((JoursSemaine)data[i]);
                i++;
            }

            planning.JoursDebut = joursDebut.ToArray();

            planning.HeureDebut = data[++i];
            planning.QuartHeureDebut = data[++i];

            // Out-of-range hours and quarters are reset to 0 rather than rejected.
            if (planning.HeureDebut > 23)
                planning.HeureDebut = 0;

            if (planning.QuartHeureDebut > 3)
                planning.QuartHeureDebut = 0;


            // Reads as many end days as start days. Once the data ends or a '#' is reached, the
            // remaining slots become Full, and the i-- cancels the i++ so the position stays on
            // that byte.
            var joursFin = new List<JoursSemaine>();
            i++;
            while (joursFin.Count < joursDebut.Count)
            {
                if (data.Length - 1 < i || data[i] == Separator)
                {
                    joursFin.Add(JoursSemaine.Full);
                    i--;
                }
                else
                {
                    joursFin.Add((JoursSemaine)data[i]);
                }
                i++;
            }

            // When every end day is Full, the '#' and both end-time bytes are skipped and the end
            // time is set to 0.
            if (joursFin.All(jour => jour == JoursSemaine.Full))
            {
                planning.FullCharge = true;
                planning.HeureFin = 0;
                i++;
                planning.QuartHeureFin = 0;
                i++;
                planning.JoursFin = joursFin.ToArray();
            }
            else
            {
                planning.FullCharge = false;
                // (i += 1) first steps past the closing '#', and missing bytes read as 0;
                // [1,2,35,8,2,1,2,35,10,0,50] gives start 08:30, end 10:00 and intensity 50.
                planning.HeureFin = data.Length - 1 < (i += 1) ? (byte)0 : data[i];
                planning.QuartHeureFin = data.Length - 1 < (i += 1) ? (byte)0 : data[i];
                planning.JoursFin = joursFin.ToArray();
            }

            if (planning.HeureFin > 23)
                planning.HeureFin = 0;

            if (planning.QuartHeureFin > 3)
                planning.QuartHeureFin = 0;

            planning.Intensite = data.Length - 1 < ++i ? (byte)0 : data[i];

            return planning;
        }

        public override byte[] BuildBytes()
        {
            if (JoursDebut == null && JoursFin == null)
                return new byte[5];

            // With no start day, uses today, or tomorrow once the start time has passed: at 09:20
            // with start hour 9 and quarter 1 (09:15), 20 > 15, so tomorrow is used.
            if (JoursDebut == null || !JoursDebut.Any())
            {
                var dateDebut = DateTime.Now;
                if (dateDebut.Hour > HeureDebut || (dateDebut.Hour == HeureDebut && dateDebut.Minute > QuartHeureDebut * 15))
                    dateDebut = dateDebut.AddDays(1);
                JoursDebut = new[] { DateTimeHelper.ToDayOfWeek(dateDebut.DayOfWeek) };
            }


            // An end strictly before the start moves each end day to the next day, as with 22:00
            // to 06:00; equal times keep the same day. Full charge replaces every end day with
            // Full and zeroes the end time.
            var setJourFinTheDayAfter = !FullCharge
                                        && ((HeureFin < HeureDebut) || HeureFin == HeureDebut && QuartHeureFin < QuartHeureDebut);

            JoursFin = JoursDebut.Select(jour => FullCharge ? JoursSemaine.Full : setJourFinTheDayAfter ? jour.Tomorrow() : jour).ToArray();

            if (FullCharge)
            {
                HeureFin = 0;
                QuartHeureFin = 0;
            }

            if (App.MockBluetooth && FullCharge)
                JoursFin = JoursFin.Take(1).ToArray();

            // Length is 2n + 7 for n start days, so two days give 11 bytes; BuildFromBytes reads
            // this layout back.
            var result = new List<byte>();
            result.AddRange(JoursDebut.Select(j => (byte)j));
            result.Add(Separator);
            result.Add(HeureDebut);
            result.Add(QuartHeureDebut);
            result.AddRange(JoursFin.Select(j => (byte)j));
            result.Add(Separator);
            result.Add(HeureFin);
            result.Add(QuartHeureFin);
            result.Add(Intensite);
            return result.ToArray();
        }

        private JoursSemaine DayOfWeekToJoursSemaine(DayOfWeek dayOfToday)
        {
            switch (dayOfToday)
            {
                case DayOfWeek.Friday:
                    return JoursSemaine.Vendredi;
                case DayOfWeek.Monday:
                    return JoursSemaine.Lundi;
                case DayOfWeek.Saturday:
                    return JoursSemaine.Samedi;
                case DayOfWeek.Sunday:
                    return JoursSemaine.Dimanche;
                case DayOfWeek.Thursday:
                    return JoursSemaine.Jeudi;
                case DayOfWeek.Tuesday:
                    return JoursSemaine.Mardi;
                case DayOfWeek.Wednesday:
                    return JoursSemaine.Mercredi;
            }
            return JoursSemaine.Full;
        }

        /// <summary>
        /// Quarter q becomes q × 15 minutes, so hour 7 with quarter 3 is 07:45.
        /// </summary>
        private TimeSpan GetHeureDebutTimeSpan()
        {
            return new TimeSpan(HeureDebut, QuartHeureDebut * 15, 0);
        }
    }
}
