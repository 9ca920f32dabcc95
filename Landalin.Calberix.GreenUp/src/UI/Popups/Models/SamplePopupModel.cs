/*
 * Carries the single line of text a sample popup shows.
 */
using Xamarin.Forms;

namespace Landalin.Calberix.GreenUp.UI.Popups.Models
{
    public class SamplePopupModel
    {
        public string TextToShow { get; set; }
    }
}
