using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Collections.Generic;
using System.Text;
using Xamarin.Forms;

using IntelHexFormatReader;
using IntelHexFormatReader.Model;
using Landalin.Calberix.GreenUp.Helpers.Enum;

namespace Landalin.Calberix.GreenUp.Helpers
{
    public static class HexadecimalHelper {
        /// <summary>
        /// Converts a string to a byte array through the hexadecimal codes of its characters
        /// </summary>
        /// <returns>The byte array.</returns>
        public static byte[] ToByteArray(this string data) {
            // Each character code is written as two hex digits, then parsed two digits at a time.
            // So "AB" gives 41 and 42, which becomes "4142" and then { 0x41, 0x42 }. Only codes up
            // to 0xFF map one character to one byte.
            return data.ToCharArray().Select(Convert.ToInt32).Aggregate("", (current, value) => current + $"{value:X2}").HexStringToByteArray();
        }

        /// <summary>
        /// Converts a hexadecimal string to a byte array
        /// </summary>
        /// <returns>The byte array.</returns>
        public static byte[] HexStringToByteArray(this string hex) {
            // Removing these separators accepts the output of ToHexString with "-" or ":".
            hex = hex.Replace("-", "").Replace(":", "");

            // A leading zero makes odd lengths parse: "ABC" becomes "0ABC", which gives { 0x0A,
            // 0xBC }.
            if (hex.Length % 2 > 0)
                hex = $"0{hex}";

            // A non-hex pair throws FormatException. An empty string gives an empty array.
            return Enumerable.Range(0, hex.Length)
                .Where(x => x % 2 == 0)
                .Select(x => Convert.ToByte(hex.Substring(x, 2), 16))
                .ToArray();
        }

        /// <summary>
        /// Converts a byte array to its hexadecimal representation
        /// </summary>
        /// <returns>The hexadecimal string.</returns>
        /// <param name="ba">Bytes.</param>
        /// <param name="separator">Separator between bytes.</param>
        public static string ToHexString(this byte[] ba, string separator = null) 
        {
            if (ba == null)
                return string.Empty;

            // Two upper-case digits per byte: { 0x0A, 0xFF } with ":" gives "0A:FF". An empty
            // array gives "".
            return BitConverter.ToString(ba).Replace("-", separator ?? "");
        }

        /// <summary>
        /// Converts a byte to its hexadecimal representation
        /// </summary>
        /// <returns>The hexadecimal string.</returns>
        /// <param name="value">Byte.</param>
        public static string ToHexString(this byte value) {
            return BitConverter.ToString(new[] { value }).Replace("-", "");
        }

        public static string ToUTF8String(this byte[] ba) 
        {
            // A null array throws here.
            return UTF8Encoding.UTF8.GetString(ba, 0, ba.Length);
        }

        public static byte[] UTF8StringToByteArray(this string text)
        {
            return UTF8Encoding.UTF8.GetBytes(text);
        }

        /// <summary>
        /// fileName is a manifest resource name in this assembly. If it is unknown, the stream is
        /// null and the StreamReader constructor throws.
        /// </summary>
        public static MemoryBlock ReadHexFile(string fileName)
        {
            var sLines = new List<string>();

            using (var sRead = new StreamReader(typeof(HexadecimalHelper).GetTypeInfo().Assembly.GetManifestResourceStream(fileName)))
            {
                while (!sRead.EndOfStream)
                    sLines.Add(sRead.ReadLine());
            }

            // 262144 = 256 × 1024, the memory size handed to the reader.
            HexFileReader lLectureHexFile = new HexFileReader(sLines, 262144);
            
            return lLectureHexFile.Parse();
        }
    }
}
