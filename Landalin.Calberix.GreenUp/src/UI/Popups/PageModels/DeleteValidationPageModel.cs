/*
 * Backs a delete confirmation popup. The delete button sets the base class's _confirmed flag and
 * closes; the close button only closes. Both dismiss through PopupNavigation.PopAsync without
 * awaiting it.
 */
using System.Windows.Input;
using Landalin.Calberix.GreenUp.Core.UI.PageModels;
using Landalin.Calberix.GreenUp.Helpers.SafeFormsCommand;
using Rg.Plugins.Popup.Services;

namespace Landalin.Calberix.GreenUp.UI.Popups.PageModels
{
    public class DeleteValidationPageModel : PopupPageModelBase
    {

        public DeleteValidationPageModel()
        {
        }

        public ICommand DeleteButtonClicked => new SafeCommand(DeleteButtonClickedExecute);

        private void DeleteButtonClickedExecute()
        {
            // Set before closing, so the flag is in place once the popup is gone.
            _confirmed = true;
            PopupNavigation.PopAsync();

        }


        public ICommand CloseButtonClicked => new SafeCommand(CloseButtonClickedExecute);

        private void CloseButtonClickedExecute()
        {

            PopupNavigation.PopAsync();
        }
    }
}
