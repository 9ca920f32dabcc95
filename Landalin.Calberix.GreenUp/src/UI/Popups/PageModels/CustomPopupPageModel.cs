/*
 * Popup page model that holds a selected station name and notifies bindings when it changes; Init
 * only passes its data on to the base class.
 */
using System;
using Landalin.Calberix.GreenUp.Core.UI.PageModels;

namespace Landalin.Calberix.GreenUp.UI.Popups.PageModels
{
    public class CustomPopupPageModel : PopupPageModelBase
    {
        private string _selectedStation;

        public string SelectedStation
        {
            get => _selectedStation;
            set
            {
                // The comparison ignores case under the current culture, so changing "abc" to
                // "ABC" keeps the old value and raises no notification.
                if (String.Equals(_selectedStation, value, StringComparison.CurrentCultureIgnoreCase))
                    return;
                _selectedStation = value;
                RaisePropertyChanged();
            }
        }

        public override void Init(object initData)
        {
            base.Init(initData);
        }
    }
}
