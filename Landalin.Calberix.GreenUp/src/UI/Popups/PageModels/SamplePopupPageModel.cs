/*
 * Backs the sample popup. It exposes the SamplePopupModel received in Init as Model, plus a
 * selected station string, and each raises a change notification only when its value really
 * changes.
 */
using System;
using Landalin.Calberix.GreenUp.Core.UI.PageModels;
using Landalin.Calberix.GreenUp.UI.Popups.Models;

namespace Landalin.Calberix.GreenUp.UI.Popups.PageModels
{
    public class SamplePopupPageModel : PopupPageModelBase
    {
        private string _selectedStation;
        private SamplePopupModel _model;

        public string SelectedStation
        {
            get => _selectedStation;
            set
            {
                // The check is case-insensitive under the current culture, so "Station" replacing
                // "STATION" is ignored and nothing is notified.
                if (String.Equals(_selectedStation, value, StringComparison.CurrentCultureIgnoreCase))
                    return;
                _selectedStation = value;
                RaisePropertyChanged();
            }
        }

        public SamplePopupModel Model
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

        public override void Init(object initData)
        {
            base.Init(initData);
            // Any initData that is not a SamplePopupModel leaves Model null.
            Model = initData as SamplePopupModel;
        }
    }
}
