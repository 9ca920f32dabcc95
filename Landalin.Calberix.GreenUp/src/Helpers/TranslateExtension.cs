/*
 * XAML markup extension that looks up a localized string by its key in Text. On iOS and Android,
 * the constructor reads the current language from the data provider and applies it to the resource
 * class culture and to the platform locale. ProvideValue then builds a ResourceManager from the
 * resource id in the app settings and resolves Text in that culture. When UseUserCountryAsCulture
 * is set, it uses the user account language instead, and it falls back to the key itself.
 */
using System;
using System.Reflection;
using System.Resources;
using System.Globalization;

using Xamarin.Forms.Xaml;
using Xamarin.Forms;

using FreshMvvm;
using Landalin.Calberix.GreenUp.UI.Resources.Locations;
using Landalin.Calberix.GreenUp.Services.Contracts;
using Landalin.Calberix.GreenUp.Providers.Contracts;
using Landalin.Calberix.GreenUp.Providers;
using Landalin.Calberix.GreenUp.Domain.Enums;

namespace Landalin.Calberix.GreenUp.Helpers {
	// You exclude the 'Extension' suffix when using in Xaml markup
	[ContentProperty("Text")]
	public class TranslateExtension : IMarkupExtension {
		readonly CultureInfo ci;
		const string ResourceId = "Landalin.Calberix.GreenUp.UI.Resources.Locations.GreenUpLoc";

		public TranslateExtension() 
		{
            if (Device.OS == TargetPlatform.iOS || Device.OS == TargetPlatform.Android)
            {
                AvailableLanguages currentCulture = FreshMvvm.FreshIOC.Container.Resolve<IDataProvider>().CurrentCulture;

                // In a new instance ci is still null, so the comparison is against null and does
                // not return. The culture setup below therefore runs on each construction.
                if (currentCulture.Equals(ci == null ? null : System.Enum.Parse(typeof(AvailableLanguages), ci.Name))) {
                    return;
                }

                ci = currentCulture.ToCultureInfo();
                GreenUpLoc.Culture = ci; // set at app startup and store in ci

                FreshIOC.Container.Resolve<ILocalize>().SetLocale(ci);
            }
        }

		public string Text { get; set; }

        public bool UseUserCountryAsCulture { get; set; }

        public AvailableLanguages UserAccountLanguage { get; set; }

        public object ProvideValue (IServiceProvider serviceProvider)
        {
            if (Text == null)
                return "";

            string translated = string.Empty;

            // If the container does not yield an AppSettingsProvider, the key is shown
            // untranslated.
            if (!(FreshIOC.Container.Resolve(typeof(IAppSettingsProvider)) is AppSettingsProvider appSettingsProvider))
                return Text;

            ResourceManager resmgr = new ResourceManager(appSettingsProvider.Get().Translate.ResourceId, typeof(TranslateExtension).GetTypeInfo().Assembly);

            // On other platforms ci stays null, and ResourceManager then uses the current UI
            // culture.
            translated = resmgr.GetString(Text, ci);

            // The user account language lookup replaces the first result, even when it comes back
            // null.
            if (UseUserCountryAsCulture)
            {
                if (Device.OS == TargetPlatform.iOS || Device.OS == TargetPlatform.Android)
                {
                    CultureInfo userCi = this.UserAccountLanguage.ToCultureInfo();
                    translated = resmgr.GetString(this.Text, userCi);
                }
            }

            // A key missing from the resources gives null, so the key text is displayed instead.
            if (translated == null)
            {
                translated = Text;
            }

            return translated;
        }
	}
}
