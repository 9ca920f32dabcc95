/*
 * Holds a weekday and a time of day for the device clock register, as a four-byte payload of day,
 * hour, minute and second. Now() fills it from the local system clock.
 */
using System;
using Landalin.Calberix.GreenUp.Domain.BluetoothCommand.Base;
using Landalin.Calberix.GreenUp.Domain.Enums;
using Landalin.Calberix.GreenUp.Helpers;

namespace Landalin.Calberix.GreenUp.Domain
{
    public class BorneHorloge : BornePropertyBase<BorneHorloge>
    {
        public override CodesRegistre BluetoothRegistre { get; } = CodesRegistre.Horloge;
        public JoursSemaine JourSemaine { get; set; }
        public byte Heure { get; set; } = 00;
        public byte Minute { get; set; } = 00;
        public byte Seconde { get; set; } = 00;

        /// <summary>
        /// Fills this instance in place and returns it; a payload that is not exactly four bytes
        /// leaves the current values untouched.
        /// </summary>
        public override BorneHorloge BuildFromBytes(byte[] data)
        {
            if (data.Length != 4)
                return this;

            JourSemaine = (JoursSemaine) data[0];
            Heure = data[1];
            Minute = data[2];
            Seconde = data[3];

            return this;
        }

        public override byte[] BuildBytes()
        {
            return new[] { (byte)JourSemaine, Heure, Minute, Seconde };
        }

        public static BorneHorloge Now()
        {
            var now = DateTime.Now;

            // At 14:05:30 the payload later built is [day, 14, 5, 30].
            return new BorneHorloge
            {
                JourSemaine = DateTimeHelper.ToDayOfWeek(now.DayOfWeek),
                Heure = (byte)now.Hour,
                Minute = (byte)now.Minute,
                Seconde = (byte)now.Second
            };
        }
    }
}
