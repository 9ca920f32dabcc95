/*
 * Declares the user-interface operations that services call: error and notice popups, confirmation
 * prompts, pickers and a Bluetooth activation request.
 */
using System.Threading.Tasks;
using Landalin.Calberix.GreenUp.Core.UI.PageModels;

namespace Landalin.Calberix.GreenUp.Services.Contracts
{
    public interface IUIService
    {
        Task OnLoadDataError(System.Exception exception);
        Task ShowOhOhPopup(string icon, string text);

        PopupPageModelBase PushPopup<T>(object data = null) where T : PopupPageModelBase;

        Task<bool> ShowConfirmPopup(string text, bool showSecondaryButton);
        Task<bool> ShowConfirmPopup<T>(object data = null) where T : PopupPageModelBase;
        /// <summary>
        /// The picker model must derive from PickerPageModelBase of the same TResult, so the
        /// initial data and the returned value share one reference type.
        /// </summary>
        Task<TResult> ShowPicker<TPickerModel, TResult>(TResult data) where TPickerModel : PickerPageModelBase<TResult> where TResult : class;
        Task<bool> RequestBluetoothActivation();
    }
}
