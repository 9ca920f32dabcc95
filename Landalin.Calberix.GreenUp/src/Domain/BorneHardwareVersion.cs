/*
 * Holds a three-part hardware version that converts to and from a three-byte register payload and
 * dotted text, in the same layout as the firmware version. Unlike that type it defines no
 * comparison operators or value Equals, so == between two instances compares references.
 */
using System.Linq;
using Landalin.Calberix.GreenUp.Domain.BluetoothCommand.Base;

namespace Landalin.Calberix.GreenUp.Domain
{
    public class BorneHardwareVersion : BornePropertyBase<BorneHardwareVersion>
    {
        public override CodesRegistre BluetoothRegistre => CodesRegistre.VersionHardware;

        public int MajorVersion { get; set; }
        public int MinorVersion { get; set; }
        public int BuildVersion { get; set; }

        public static BorneHardwareVersion FromBytes(byte[] bytes)
        {
            return new BorneHardwareVersion().BuildFromBytes(bytes);
        }

        public static BorneHardwareVersion FromString(string str)
        {
            return new BorneHardwareVersion().BuildFromString(str);
        }

        public BorneHardwareVersion BuildFromString(string str)
        {
            var result = new BorneHardwareVersion();

            var split = str.Split('.');
            // Segments past the end default to "00", so "2" gives 2.0.0; a non-numeric segment
            // throws FormatException.
            result.MajorVersion = System.Convert.ToInt32(split.ElementAtOrDefault(0) ?? "00");
            result.MinorVersion = System.Convert.ToInt32(split.ElementAtOrDefault(1) ?? "00");
            result.BuildVersion = System.Convert.ToInt32(split.ElementAtOrDefault(2) ?? "00");

            return result;
        }

        public override BorneHardwareVersion BuildFromBytes(byte[] bytes)
        {
            // Needs at least three bytes; extra bytes are ignored.
            return new BorneHardwareVersion
            {
                MajorVersion = bytes[0],
                MinorVersion = bytes[1],
                BuildVersion = bytes[2]
            };
        }

        public override byte[] BuildBytes()
        {
            // The byte casts truncate parts above 255.
            return new byte[] { (byte)MajorVersion, (byte)MinorVersion, (byte)BuildVersion };
        }

        public override string ToString()
        {
            // Pads to two digits per part, so 2.0.10 gives "02.00.10".
            return string.Format("{0:00}.{1:00}.{2:00}", MajorVersion, MinorVersion, BuildVersion);
        }

    }
}
