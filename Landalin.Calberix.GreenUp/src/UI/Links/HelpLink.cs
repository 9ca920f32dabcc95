/*
 * Opens a help page chosen from the user's country, which is read from the data provider resolved
 * through FreshIOC, using the device's handler for that URI.
 */
using Landalin.Calberix.GreenUp.Core;
using Landalin.Calberix.GreenUp.Helpers;
using Landalin.Calberix.GreenUp.Providers.Contracts;
using FreshMvvm;
using System;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Landalin.Calberix.GreenUp.UI.Links
{
    public class HelpLink : NavigationLink
    {
        public override Task<bool> LoadLink()
        {
            string url = TranslateHelper.GetUrlFromCountryName(FreshIOC.Container.Resolve<IDataProvider>().UserCountry);
            // The Uri constructor throws if the URL is null or not absolute.
            Device.OpenUri(new Uri(url));
            return Task.FromResult(true);
        }
    }
}
