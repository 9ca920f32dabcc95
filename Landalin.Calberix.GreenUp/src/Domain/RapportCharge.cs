/*
 * Decodes the last-charge report register: a duration in hours and minutes and a power in watts
 * for each of the HP and HC periods, with the power stored in kW. Derived properties multiply each
 * power by its duration to get kWh, which Energy and Co2 then total. BuildFromBytes fills this
 * instance in place, and BuildBytes writes the same eight-byte layout back.
 */
using System;
using System.Linq;
using Landalin.Calberix.GreenUp.Domain.BluetoothCommand.Base;

namespace Landalin.Calberix.GreenUp.Domain
{
    public class RapportCharge : BornePropertyBase<RapportCharge>
    {
        public override CodesRegistre BluetoothRegistre { get; } = CodesRegistre.InfoDernierCharge;

        private int WtoKwRation = 1000;

        public byte HP_NombreHeure { get; set; }
        public byte HP_NombreMinutes { get; set; }
        public double HP_Consommation { get; set; }
        /// <summary>
        /// Minutes become a fraction of an hour, so 2 h 30 gives 2.5.
        /// </summary>
        public float HP_NombreHeureTotal => HP_NombreHeure + (HP_NombreMinutes / 60f);
        public double HP_ConsommationHoraire => Math.Round(HP_Consommation * HP_NombreHeureTotal, 3); //KWh

        public byte HC_NombreHeure { get; set; }
        public byte HC_NombreMinutes { get; set; }
        public double HC_Consommation { get; set; }
        public float HC_NombreHeureTotal => HC_NombreHeure + (HC_NombreMinutes / 60f);
        public double HC_ConsommationHoraire => Math.Round(HC_Consommation * HC_NombreHeureTotal, 3); //KWh

        /// <summary>
        /// Each power times its own duration, summed. With 3.1 kW for 2 h 30 and 2.0 kW for 1 h 15,
        /// 7.75 + 2.5 = 10.25 gives 10.2, and Co2 is 10.2 × 336 = 3427.2, rounded to 3427.
        /// </summary>
        public decimal Energy => Math.Round((decimal)(HP_ConsommationHoraire + HC_ConsommationHoraire), 1);
        public decimal Co2 => Math.Round(Energy * 336, 0);

        public override RapportCharge BuildFromBytes(byte[] data)
        {
            // Null or fewer than eight bytes leaves the current values unchanged.
            if (data == null || data.Length < 8)
                return this;

            HP_NombreHeure = data[0];
            HP_NombreMinutes = data[1];
            HC_NombreHeure = data[2];
            HC_NombreMinutes = data[3];

            // The bytes are swapped before BitConverter, so on a little-endian host data[4] is the
            // high byte: 0x0C, 0x1C gives 3100 W, stored as 3.1 kW.
            var hpWatts = BitConverter.ToUInt16(new[] { data[5], data[4] }, 0);
            var hcWatts = BitConverter.ToUInt16(new[] { data[7], data[6] }, 0);


            HP_Consommation = hpWatts == 0 ? 0 : (double)hpWatts / WtoKwRation;
            HC_Consommation = hcWatts == 0 ? 0 : (double)hcWatts / WtoKwRation;

            return this;
        }

        public override byte[] BuildBytes()
        {
            // On a little-endian host, reversing BitConverter's output puts the high byte first,
            // matching the order BuildFromBytes reads.
            var HC_ConsoBytes = BitConverter.GetBytes((short)Math.Round(HC_Consommation * WtoKwRation)).Reverse().ToArray();
            var HP_ConsoBytes = BitConverter.GetBytes((short)Math.Round(HP_Consommation * WtoKwRation)).Reverse().ToArray();

            return new[] { HP_NombreHeure, HP_NombreMinutes, HC_NombreHeure, HC_NombreMinutes, HP_ConsoBytes[0], HP_ConsoBytes[1], HC_ConsoBytes[0], HC_ConsoBytes[1] };
        }
    }
}
