/*
 * Drives a confirmation popup whose text and button labels come from the
 * SimpleConfirmationPopupModel given to Init, which also decides whether the secondary button is
 * shown. The primary button sets _confirmed to true before closing the popup. The secondary and
 * close buttons only close it and leave that flag as it was.
 */
using System;
using System.Windows.Input;
using Landalin.Calberix.GreenUp.Core.UI.PageModels;
using Landalin.Calberix.GreenUp.Helpers.SafeFormsCommand;
using Landalin.Calberix.GreenUp.UI.Popups.Models;
using Rg.Plugins.Popup.Services;

namespace Landalin.Calberix.GreenUp.UI.Popups.PageModels
{
    public class SimpleConfirmationPopupPageModel : PopupPageModelBase
    {
        private string _selectedStation;
        private SimpleConfirmationPopupModel _model;
        private bool _isSecondaryButtonVisible;

        public string SelectedStation
        {
            get => _selectedStation;
            set
            {
                if (String.Equals(_selectedStation, value, StringComparison.CurrentCultureIgnoreCase))
                    return;
                _selectedStation = value;
                RaisePropertyChanged();
            }
        }

        public SimpleConfirmationPopupModel Model
        {
            get => _model;
            set
            {
                if (Equals(_model, value))
                    return;
                _model = value;
                RaisePropertyChanged();
            }
        }

        public bool IsSecondaryButtonVisible
        {
            get => _isSecondaryButtonVisible;
            set
            {
                if (_isSecondaryButtonVisible == value)
                    return;
                _isSecondaryButtonVisible = value;
                RaisePropertyChanged();
            }
        }

        public override void Init(object initData)
        {
            base.Init(initData);
            Model = initData as SimpleConfirmationPopupModel;
            // initData must be a SimpleConfirmationPopupModel, otherwise Model is null and reading
            // its text throws. A null, empty or whitespace-only label such as "  " hides the
            // secondary button.
            IsSecondaryButtonVisible = !String.IsNullOrWhiteSpace(Model.SecondayButtonText);
        }

        /// <summary>
        /// Every read of this property creates a new SafeCommand around the handler.
        /// </summary>
        public ICommand PrimaryButtonClicked
            =>
            new SafeCommand(PrimaryButtonClickedExecute);

        private void PrimaryButtonClickedExecute()
        {
            _confirmed = true;
            PopupNavigation.PopAsync();
        }

        public ICommand SecondaryButtonClicked
            =>
            new SafeCommand(SecondaryButtonClickedExecute);

        /// <summary>
        /// Behaves the same as the close command.
        /// </summary>
        private void SecondaryButtonClickedExecute()
        {
            PopupNavigation.PopAsync();
        }

        public ICommand CloseButtonClicked
            =>
            new SafeCommand(() =>
            {
                PopupNavigation.PopAsync();
            });
    }
}
