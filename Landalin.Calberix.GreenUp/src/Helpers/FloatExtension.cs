/*
 * Parses non-negative decimal text with either ',' or '.' as the separator, independent of the
 * current culture.
 */
using System;
using System.Globalization;
using System.Text.RegularExpressions;

namespace Landalin.Calberix.GreenUp.Helpers
{
    public static class FloatExtension
    {
        private static readonly Regex NumberMatch = new Regex(@"^\d+[,.]?\d*$");

        public static bool TryParseToFloat(this string s, out float res)
        {
            res = 0;
            // The empty string passes and returns true with res 0; a sign, an exponent or a second
            // separator fails the pattern.
            if (!NumberMatch.IsMatch(s) && s != string.Empty)
            {
                return false;
            }
            float.TryParse(s.Replace(",", "."), NumberStyles.Float, CultureInfo.InvariantCulture.NumberFormat, out res);
            return true;
        }
    }
}
