/*
 * Holds a traceability number as two integers, carried as a two-byte register payload or as text
 * like "07W03". ToString and FromString use the same "W" separator, so two-digit values round-trip
 * through text.
 */
using System;
using System.Linq;
using Landalin.Calberix.GreenUp.Domain.BluetoothCommand.Base;

namespace Landalin.Calberix.GreenUp.Domain
{
    public class NumeroTracabilite : BornePropertyBase<NumeroTracabilite>
    {
        public const string Separator = "W";
        public override CodesRegistre BluetoothRegistre => CodesRegistre.NumeroTracabilite;

        public int FirstNumber = 0, SecondNumber = 0;

        public static NumeroTracabilite FromBytes(byte[] bytes)
        {
            return new NumeroTracabilite().BuildFromBytes(bytes);
        }

        public static NumeroTracabilite FromString(string numero)
        {
            // Null, empty or W-less text leaves both numbers at 0 instead of failing.
            if (string.IsNullOrEmpty(numero) || !numero.Contains(Separator) )
                return new NumeroTracabilite();

            var numeros = numero.Split(Separator[0]);
            // Every part must parse as an integer: "12W34" gives 12 and 34, "12W" throws
            // FormatException on the empty part, and parts after the second are parsed but
            // ignored.
            var numerosInt = numeros.Select(chaine => Convert.ToInt32(chaine)).ToList();

            return new NumeroTracabilite
            {
                FirstNumber = numerosInt.ElementAt(0),
                SecondNumber = numerosInt.ElementAt(1)
            };
        }

        public override NumeroTracabilite BuildFromBytes(byte[] bytes)
        {
            return new NumeroTracabilite
            {
                FirstNumber = bytes[0],
                SecondNumber = bytes[1],
            };
        }

        public override byte[] BuildBytes()
        {
            return new byte[] { (byte)FirstNumber, (byte)SecondNumber };
        }

        public override string ToString()
        {
            return $"{FirstNumber:00}{Separator}{SecondNumber:00}";
        }
    }
}
