/*
 * Page model for a loading popup that reports every back press as handled, so the back button does
 * not dismiss it.
 */
using Landalin.Calberix.GreenUp.Core.UI.PageModels;
using Landalin.Calberix.GreenUp.UI.Popups.Models;

using Rg.Plugins.Popup.Services;

namespace Landalin.Calberix.GreenUp.UI.Popups.PageModels
{
    public class LoadingPopupPageModel : PopupPageModelBase
    {
        protected override bool OnBackPressed()
        {
            return true;
        }
    }
}
