/*
 * Shows popups through PopupNavigation and turns their outcome into tasks that callers can await.
 * Pages are resolved through FreshMvvmResolverExtensions and pushed, usually queued on the main
 * thread, after which their page model's LoadDataAsync runs. A failure in these steps is routed to
 * OnLoadDataError, which shows an error popup. Confirmation results come from the page model's
 * ConfirmedTask, and picker results come from SendResultBack. RequestBluetoothActivation uses the
 * injected Bluetooth provider to repeat confirmation prompts until Bluetooth reports as on or a
 * prompt returns false.
 */
namespace Landalin.Calberix.GreenUp.Services
{
	using System.Threading.Tasks;

	using Landalin.Calberix.GreenUp.Core.UI.PageModels;
	using Landalin.Calberix.GreenUp.Core.UI.Pages;
	using Landalin.Calberix.GreenUp.UI.Resources.Locations;
	using Landalin.Calberix.GreenUp.Domain.Exceptions;
	using Landalin.Calberix.GreenUp.Helpers;
	using FreshMvvm;
	using Rg.Plugins.Popup.Services;
	using Xamarin.Forms;
	using System;
	using UI.Popups.Models;
	using UI.Popups.PageModels;
	using UI.Popups.Pages;
    using Landalin.Calberix.GreenUp.Providers.Contracts;
    using UI.Resources.Other;

	public class UIService : Services.Contracts.IUIService
	{
        private readonly IBluetoothProvider _bluetoothProvider;

        public UIService(IBluetoothProvider bluetoothProvider)
        {
            _bluetoothProvider = bluetoothProvider;
        }

        public async Task OnLoadDataError(Exception exception)
        {
            // Only a GreenUpException's message reaches the user; any other exception shows the
            // generic localized text, always with the Bluetooth pictogram.
            var text = exception is GreenUpException ? exception.Message : GreenUpLoc.Ooh_GenericMessage;
            await ShowOhOhPopup(ImagePaths.PictoModalBluetooth, text);
        }

        public Task ShowOhOhPopup(string icon, string text)
        {
            var tcs = new TaskCompletionSource<bool>();
            var popup = (OhohPopupPage)FreshMvvmResolverExtensions.ResolvePopup<OhohPopupPageModel>(new OhOhPopupModel
            {
                Description = text,
                ImageSource = ImageSource.FromFile(icon)
            });
            // The returned task completes with true once the popup disappears, so awaiting it
            // waits until the popup is closed.
            popup.Disappearing += (sender, e) => tcs.SetResult(true);
            // The push is queued and not awaited, so this method returns before the popup is on
            // screen.
            Device.BeginInvokeOnMainThread(() => PopupNavigation.PushAsync(popup, true));
            return tcs.Task;
        }

        /// <summary>
        /// Returns the page model right away, before the page is pushed or its data loaded; returns
        /// null if resolving or casting fails.
        /// </summary>
        public PopupPageModelBase PushPopup<T>(object data) where T : PopupPageModelBase
        {
            PopupPageBase page = FreshMvvmResolverExtensions.ResolvePopup<T>(data);
            try
            {
                // The try covers only resolving and casting. Errors raised inside the queued
                // lambda are caught there.
                var popupModelBase = (PopupPageModelBase)page.GetModel();
                Device.BeginInvokeOnMainThread(async () =>
                {
                    try
                    {
                        await PopupNavigation.PushAsync(page, true);
                        await popupModelBase.LoadDataAsync();
                    }
                    catch (Exception e)
                    {
                        await OnLoadDataError(e);
                    }
                });
                return popupModelBase;
            }
            catch (Exception e)
            {
                // The error popup is started but not awaited, so null is returned straight away.
                OnLoadDataError(e);
            }
            return null;
        }

        public async Task<bool> ShowConfirmPopup(string text, bool showSecondaryButton)
        {
            return await ShowConfirmPopup<SimpleConfirmationPopupPageModel>(new SimpleConfirmationPopupModel
            {
                TextToShow = text,
                PrimaryButtonText = GreenUpLoc.ActiveBluetooth_Valide_Btn,
                SecondayButtonText = showSecondaryButton ? GreenUpLoc.ActiveBluetooth_Refuse_Btn : string.Empty
            });
        }

        public async Task<bool> ShowConfirmPopup<T>(object data) where T : PopupPageModelBase
        {
            PopupPageBase page = FreshMvvmResolverExtensions.ResolvePopup<T>(data);
            // Resolving and casting happen outside the try here, so failures in them propagate to
            // the caller instead of showing the error popup.
            var pageModel = (PopupPageModelBase)page.GetModel();
            try
            {
                Device.BeginInvokeOnMainThread(async () =>
                {
                    try
                    {
                        await PopupNavigation.PushAsync(page, true);
                        await pageModel.LoadDataAsync();
                    }
                    catch (Exception e)
                    {
                        await OnLoadDataError(e);
                        // Completing with false releases the caller waiting on ConfirmedTask after
                        // a failed push or load; TrySetResult does nothing if the model already
                        // set a result.
                        pageModel.ConfirmedTask.TrySetResult(false);
                    }
                });
            }
            catch (Exception e)
            {
                OnLoadDataError(e);
                return false;
            }
            // Stays pending until the page model completes ConfirmedTask.
            return await pageModel.ConfirmedTask.Task;
        }

        public async Task<TResult> ShowPicker<TPickerModel, TResult>(TResult data)
            where TPickerModel : PickerPageModelBase<TResult>
            where TResult : class
        {
            PickerPageModelBase<TResult> pickerModel;
            PopupPageBase page = FreshMvvmResolverExtensions.ResolvePicker<TPickerModel, TResult>(data, out pickerModel);
            try
            {
                // The page is pushed and awaited directly rather than queued on the main thread.
                await PopupNavigation.PushAsync(page, true);
                // LoadDataAsync is not awaited, so the method starts waiting for the picker's
                // result while data may still be loading.
                pickerModel.LoadDataAsync();
            }
            catch (Exception e)
            {
                OnLoadDataError(e);
                // For a failed push this yields null, because TResult is a class.
                return default(TResult);
            }
            return await pickerModel.SendResultBack.Task;
        }

        public async Task<bool> RequestBluetoothActivation()
        {
            var tryActivate = true;
            // The single & evaluates both sides, so IsBluetoothActivated is queried even when
            // tryActivate is already false. The loop runs while Bluetooth is off and the last
            // prompt returned true.
            while (!_bluetoothProvider.IsBluetoothActivated() & tryActivate)
            {
                SimpleConfirmationPopupModel model;
                // The platforms differ only in the prompt text; the buttons are the same.
                if (Device.RuntimePlatform == "iOS")
                {
                    model = new SimpleConfirmationPopupModel
                    {
                        TextToShow = GreenUpLoc.ActiveBluetooth_Ios,
                        PrimaryButtonText = GreenUpLoc.ActiveBluetooth_Valide_Btn,
                        SecondayButtonText = GreenUpLoc.ActiveBluetooth_Refuse_Btn
                    };
                }
                else
                {
                    model = new SimpleConfirmationPopupModel
                    {
                        TextToShow = GreenUpLoc.ActiveBluetooth_Android,
                        PrimaryButtonText = GreenUpLoc.ActiveBluetooth_Valide_Btn,
                        SecondayButtonText = GreenUpLoc.ActiveBluetooth_Refuse_Btn
                    };
                }

                tryActivate = await ShowConfirmPopup<SimpleConfirmationPopupPageModel>(model);

                if (!_bluetoothProvider.IsBluetoothActivated() & tryActivate)
                {
                    _bluetoothProvider.TurnBluetoothOnOff(true);
                    // After the one-second pause the loop checks again. If Bluetooth is still off,
                    // for example because switching on is slow, the user is prompted again.
                    await Task.Delay(1000);
                }
            }
            // Trace: Bluetooth already on gives true without any prompt. Off, then confirmed and
            // switched on, gives true. Any prompt returning false ends the loop with false.
            return tryActivate;
        }
	}
}
