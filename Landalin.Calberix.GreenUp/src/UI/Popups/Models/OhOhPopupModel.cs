/*
 * Carries the description text and image an oh-oh popup displays.
 */
using Xamarin.Forms;

namespace Landalin.Calberix.GreenUp.UI.Popups.Models
{
    public class OhOhPopupModel
    {
        public string Description { get; set; }

        public ImageSource ImageSource { get; set; }
    }
}
