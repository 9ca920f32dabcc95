/*
 * Maps country names to cultures, cultures to country names, and country names to a contact URL,
 * each as a lowercase string switch with a fallback default. The culture and country-name pair
 * covers four countries; anything else falls back to English and "angleterre", and since
 * "angleterre" has no case of its own, the default maps it back to "en", so those two defaults
 * round-trip.
 */
using System.Globalization;

namespace Landalin.Calberix.GreenUp.Helpers
{
    public class TranslateHelper
    {
        /// <summary>
        /// The name is lowercased with the current culture before matching, so "France" and
        /// "FRANCE" both give the "fr" culture; a null name throws NullReferenceException.
        /// </summary>
        public static System.Globalization.CultureInfo GetCultureInfoFromFrenchCountryName(string countryName)
        {
            switch (countryName.ToLower())
            {
                case "france": return new System.Globalization.CultureInfo("fr");
                case "espagne": return new System.Globalization.CultureInfo("es");
                case "italie": return new System.Globalization.CultureInfo("it");
                case "portugal": return new System.Globalization.CultureInfo("pt");
                // Covers unknown names and also countries such as "belgique" that have a contact
                // URL below but no culture here.
                default: return new System.Globalization.CultureInfo("en");
            }
        }

        public static string GetCountryNameByCulture(CultureInfo ci)
        {
            // Only the language part counts, so a culture such as fr-BE or fr-CA still gives
            // "france".
            switch (ci.TwoLetterISOLanguageName)
            {
                case "fr": return "france";
                case "es": return "espagne";
                case "it": return "italie";
                case "pt": return "portugal";
                // Any other language, including en itself, yields "angleterre".
                default: return "angleterre";
            }
        }

        public static string GetUrlFromCountryName(string countryName)
        {
            // Several spellings of one country share a case, e.g. "suède", "sweden" and "svezia";
            // accented names match only with the accents as written.
            switch (countryName.ToLower())
            {
                case "france":
                case "francia": return "https://www.vendor-fr.example/nous-contacter";
                case "belgique":
                case "belgium":
                case "belgio": return "http://www.vendor-be.example/fr/about-vendor/eliot";
                case "bulgarie":
                case "bulgaria": return "http://www.vendor-bg.example/contact";
                case "russie":
                case "russia": return "https://www.vendor-ru.example/about/offices/";
                case "grèce":
                case "grecia":
                case "greece": return "https://www.vendor-gr.example/contact.html";
                case "espagne":
                case "spain":
                case "spagna": return "http://www.vendor-es.example/asistencia-tecnica";
                case "italie":
                case "italy":
                case "italia": return "http://professionisti.brand-it.example/contatti/";
                case "portugal":
                case "portogallo": return "https://www.vendor-pt.example/index.php/contactos";
                case "suède":
                case "sweden":
                case "svezia": return "http://www.vendorgroup-se.example/";
                case "suisse":
                case "swiss":
                case "svizzero": return "http://www.vendor-ch.example/fr/contacts/contacts/contactez-nous.html";
                case "allemagne":
                case "germany":
                case "germania": return "http://www.vendor-de.example/";
                case "chili":
                case "chile": return "https://www.vendor-cl.example/contacto.php";
                case "hongrie":
                case "hungary":
                case "ungheria": return "https://vendor-hu.example/irodaink";
                case "pays-bas":
                case "netherlands":
                case "paesi bassi": return "https://www.vendorservices-nl.example/contact/technisch";
                case "slovaquie":
                case "slovacchia":
                case "slovakia": return "http://www.vendor-sk.example/kontaktne-informacie";
                case "république tchèque":
                case "czech republic":
                case "repubblica ceca": return "https://www.vendor-cz.example/kontaktni-informace";
                case "slovénie":
                case "slovenia": return "http://www.vendor-si.example/kontakt/";
                case "croatie":
                case "croatia":
                case "croazia": return "http://www.vendor-hr.example/kontakt.html";
                case "serbie":
                case "serbia": return "http://www.vendor-rs.example/kontakt.html";
                case "roumanie":
                case "romania": return "http://www.vendor-ro.example/service/";
                case "albanie":
                case "albania": return "http://brand-al.example/index.php/contattaci";
                // Bosnia matches only the spelling "bosnie".
                case "bosnie": return "http://www.vendor-ba.example/kontakt/";
                case "moldavie":
                // Moldova's URL sits on the same host as Romania's.
                case "moldavia": return "http://www.vendor-ro.example/distribuitori/8/Moldova/";
                case "monténégro":
                // Montenegro and Macedonia return the same URL.
                case "montenegro": return "http://www.vendor-rs.example/distributeri/vendor.html";
                // Kosovo shares Albania's host.
                case "kosovo": return "http://brand-al.example/index.php/ricerca";
                case "macédoine":
                case "macedonia": return "http://www.vendor-rs.example/distributeri/vendor.html";
                case "brésil":
                case "brazil":
                case "brazilwood": return "http://www.vendor-br.example/contato/fale-conosco";
                // Any name not listed, including any unlisted spelling of a listed country, gets
                // this default contact URL.
                default: return "https://www.vendor-uk.example/about/contact-us";
            }
        }
    }
}
