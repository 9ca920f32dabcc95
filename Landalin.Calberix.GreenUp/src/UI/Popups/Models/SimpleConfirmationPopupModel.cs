/*
 * Carries a confirmation popup's message and the labels for its primary and secondary buttons.
 */
using Xamarin.Forms;

namespace Landalin.Calberix.GreenUp.UI.Popups.Models
{
    public class SimpleConfirmationPopupModel
    {
        public string TextToShow { get; set; }

        public string PrimaryButtonText { get; set; }

        public string SecondayButtonText { get; set; }
    }
}
