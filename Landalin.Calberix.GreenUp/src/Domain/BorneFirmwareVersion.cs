/*
 * Represents a three-part firmware version that converts to and from a three-byte register payload
 * and dotted two-digit text, and can be ordered. The static FromBytes/FromString helpers create a
 * throwaway instance only to reach the builders, which each return a fresh object. The operators
 * compare Major, then Minor, then Build. Equality compares the three numbers, and GetHashCode is
 * kept consistent with it.
 */
using System;
using System.Linq;
using Landalin.Calberix.GreenUp.Domain.BluetoothCommand.Base;

namespace Landalin.Calberix.GreenUp.Domain
{
    public class BorneFirmwareVersion : BornePropertyBase<BorneFirmwareVersion>
    {
        public override CodesRegistre BluetoothRegistre => CodesRegistre.VersionFirmware;
        
        public int MajorVersion { get; set; }
        public int MinorVersion { get; set; }
        public int BuildVersion { get; set; }

        public static BorneFirmwareVersion FromBytes(byte[] bytes)
        {
            return new BorneFirmwareVersion().BuildFromBytes(bytes);
        }

        public static BorneFirmwareVersion FromString(string str)
        {
            return new BorneFirmwareVersion().BuildFromString(str);
        }

        /// <summary>
        /// Bytes 0–2 become Major, Minor and Build, and later bytes are ignored; fewer than three
        /// bytes throws IndexOutOfRangeException.
        /// </summary>
        public override BorneFirmwareVersion BuildFromBytes(byte[] bytes)
        {
            return new BorneFirmwareVersion
            {
                MajorVersion = bytes[0],
                MinorVersion = bytes[1],
                BuildVersion = bytes[2]
            };
        }

        public BorneFirmwareVersion BuildFromString(string str)
        {
            var result = new BorneFirmwareVersion();

            var split = str.Split('.');
            // A missing segment falls back to "00", so "3.1" gives 3.1.0; a non-numeric or empty
            // segment makes Convert.ToInt32 throw FormatException.
            result.MajorVersion = Convert.ToInt32(split.ElementAtOrDefault(0) ?? "00");
            result.MinorVersion = Convert.ToInt32(split.ElementAtOrDefault(1) ?? "00");
            result.BuildVersion = Convert.ToInt32(split.ElementAtOrDefault(2) ?? "00");

            return result;
        }

        /// <summary>
        /// The casts truncate, so only parts in 0–255 survive a round trip through bytes.
        /// </summary>
        public override byte[] BuildBytes()
        {
            return new byte[] { (byte)MajorVersion, (byte)MinorVersion, (byte)BuildVersion };
        }

        #region Surcharge d'opérateurs

        /// <summary>
        /// A later part only decides when all earlier parts are equal: 2.0.0 &gt; 1.9.9 is true,
        /// while 1.2.3 &gt; 1.2.3 is false.
        /// </summary>
        public static bool operator >(BorneFirmwareVersion version_A, BorneFirmwareVersion version_B)
        {
            if (version_A.MajorVersion > version_B.MajorVersion)
                return true;

            if (version_A.MajorVersion == version_B.MajorVersion && version_A.MinorVersion > version_B.MinorVersion)
                return true;

            if (version_A.MajorVersion == version_B.MajorVersion && version_A.MinorVersion == version_B.MinorVersion && version_A.BuildVersion > version_B.BuildVersion)
                return true;

            return false;
        }

        /// <summary>
        /// &gt;= and &lt;= add the value equality of ==, so two distinct 1.2.3 instances satisfy
        /// both.
        /// </summary>
        public static bool operator >=(BorneFirmwareVersion version_A, BorneFirmwareVersion version_B)
        {
            return (version_A > version_B) || version_A == version_B;
        }

        public static bool operator <(BorneFirmwareVersion version_A, BorneFirmwareVersion version_B)
        {
            return version_B > version_A;
        }

        public static bool operator <=(BorneFirmwareVersion version_A, BorneFirmwareVersion version_B)
        {
            return (version_A < version_B) || version_A == version_B;
        }

        /// <summary>
        /// Static object.Equals returns true for the same reference and false when one side is
        /// null; otherwise the value Equals below runs, so comparing with null is allowed.
        /// </summary>
        public static bool operator ==(BorneFirmwareVersion version_A, BorneFirmwareVersion version_B)
        {
            return Equals(version_A, version_B);
        }

        public static bool operator !=(BorneFirmwareVersion version_A, BorneFirmwareVersion version_B)
        {
            return !Equals(version_A, version_B);
        }
        #endregion

        /// <summary>
        /// Pads each part to two digits, so 1.2.3 gives "01.02.03", which FromString reads back.
        /// </summary>
        public override string ToString()
        {
            return string.Format("{0:00}.{1:00}.{2:00}", MajorVersion, MinorVersion, BuildVersion);
        }

        protected bool Equals(BorneFirmwareVersion other)
        {
            return MajorVersion == other.MajorVersion && MinorVersion == other.MinorVersion && BuildVersion == other.BuildVersion;
        }

        public override bool Equals(object obj)
        {
            if (obj is null) return false;
            if (ReferenceEquals(this, obj)) return true;
            if (obj.GetType() != GetType()) return false;
            return Equals((BorneFirmwareVersion)obj);
        }

        public override int GetHashCode()
        {
            unchecked
            {
                // For 1.2.3: 397 ^ 2 = 399, then 399 × 397 = 158403, and 158403 ^ 3 = 158400;
                // unchecked lets larger values wrap.
                var hashCode = MajorVersion;
                hashCode = (hashCode * 397) ^ MinorVersion;
                hashCode = (hashCode * 397) ^ BuildVersion;
                return hashCode;
            }
        }

    }
}
