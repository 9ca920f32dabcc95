/*
 * Backs a popup that offers a firmware update with two commands. The update button sets _confirmed
 * to true and closes the popup, while the close button closes it without setting that flag.
 */
using System.Windows.Input;
using Landalin.Calberix.GreenUp.Core.UI.PageModels;
using Landalin.Calberix.GreenUp.Helpers.SafeFormsCommand;
using Landalin.Calberix.GreenUp.UI.Popups.Models;
using Rg.Plugins.Popup.Services;

namespace Landalin.Calberix.GreenUp.UI.Popups.PageModels
{
    public class FirmwareUpdateAvailablePageModel : PopupPageModelBase
    {
        /// <summary>
        /// Each read of this property builds a new SafeCommand around the handler.
        /// </summary>
        public ICommand UpdateButtonClicked
            =>
            new SafeCommand(UpdateButtonClickedExecute);

        private void UpdateButtonClickedExecute()
        {
            _confirmed = true;
            PopupNavigation.PopAsync();
        }

        public ICommand CloseButtonClicked
            =>
            new SafeCommand(CloseButtonClickedExecute);

        private void CloseButtonClickedExecute()
        {
            PopupNavigation.PopAsync();
        }
    }
}
