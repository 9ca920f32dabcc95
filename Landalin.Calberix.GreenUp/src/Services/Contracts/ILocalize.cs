/*
 * Applies a CultureInfo as the current locale on the platform.
 */
using System.Globalization;

namespace Landalin.Calberix.GreenUp.Services.Contracts
{
    public interface ILocalize
    {
        void SetLocale(CultureInfo ci);
    }
}
