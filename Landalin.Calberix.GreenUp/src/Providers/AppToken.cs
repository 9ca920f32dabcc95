/*
 * Holds the token endpoint's JSON reply as strings, filled by Json.NET matching property names;
 * only Access_Token is read in this document.
 */
namespace Landalin.Calberix.GreenUp.Providers
{
    public class AppToken
    {
        public string Token_Type { get; set; }
        public string Expires_In { get; set; }
        public string Ext_Expires_In { get; set; }
        public string Expires_On { get; set; }
        public string Not_Before { get; set; }
        public string Resource { get; set; }

        public string Access_Token { get; set; }
    }
}
