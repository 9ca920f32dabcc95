using System.Globalization;
using System.Threading;
using Java.Util;

using Landalin.Calberix.GreenUp.Services.Contracts;

namespace Landalin.Calberix.GreenUp.Droid.PlatformServices
{
    /// <summary>
    /// Sets the culture for the .NET thread and the Java default locale together.
    /// </summary>
    public class LocalizeAndroidService : ILocalize
    {
        //sets the locale of the running app
        public void SetLocale(CultureInfo ci)
        {
            if (ci != null)
            {
                Thread.CurrentThread.CurrentCulture = ci;
                Thread.CurrentThread.CurrentUICulture = ci;
                // Java takes the language and the region apart, for example "pt-BR" gives pt and BR.
                var parts = ci.ToString().Split('-');
                Locale.Default = new Locale(parts[0], parts.Length > 1 ? parts[parts.Length - 1] : "");
            }
        }
    }
}
