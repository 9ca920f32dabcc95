/*
 * Backs the oh-oh popup. Init takes the OhOhPopupModel passed as navigation data and exposes it as
 * Model for binding, and the close command pops the popup.
 */
using System;
using System.Runtime.CompilerServices;
using System.Windows.Input;
using Landalin.Calberix.GreenUp.Core.UI.PageModels;
using Landalin.Calberix.GreenUp.Helpers.SafeFormsCommand;
using Landalin.Calberix.GreenUp.UI.Popups.Models;
using Rg.Plugins.Popup.Extensions;
using Rg.Plugins.Popup.Services;

namespace Landalin.Calberix.GreenUp.UI.Popups.PageModels
{
    public class OhohPopupPageModel : PopupPageModelBase
    {
        private OhOhPopupModel _model;

        public OhOhPopupModel Model
        {
            get => _model;
            set
            {
                // OhOhPopupModel does not override Equals, so this is a reference check, and
                // assigning the same instance again raises no notification.
                if (object.Equals(_model, value))
                    return;
                _model = value;
                RaisePropertyChanged();
            }
        }

        public override void Init(object initData)
        {
            base.Init(initData);
            // The as cast leaves Model null when initData is null or of another type.
            Model = initData as OhOhPopupModel;
        }

        public ICommand CloseButtonClicked
            =>
            new SafeCommand(() =>
            {
                PopupNavigation.PopAsync();
            });
    }
}
