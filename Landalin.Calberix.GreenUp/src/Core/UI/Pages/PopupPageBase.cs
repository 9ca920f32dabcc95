/*
 * Popup page whose hardware back button closes it or not, depending on CloseWhenBackClicked.
 */
using System;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;

namespace Landalin.Calberix.GreenUp.Core.UI.Pages
{
    public class PopupPageBase : PopupPage
    {
        #region Fields
        private bool _closeWhenBackClicked = true;

        public bool CloseWhenBackClicked
        {
            get { return _closeWhenBackClicked; }
            set
            {
                if (_closeWhenBackClicked == value)
                    return;
                _closeWhenBackClicked = value;
                OnPropertyChanged("CloseWhenBackClicked");
            }
        }

        #endregion


        #region Events Handlers

        private void OnClose(object sender, EventArgs e)
        {
            PopupNavigation.PopAsync();

        }

        #endregion

        protected override bool OnBackButtonPressed()
        {
            // Returning true marks the press handled. With the default true, this returns false
            // and the popup closes; setting it to false keeps the popup open.
            return !CloseWhenBackClicked;
        }

        protected override bool OnBackgroundClicked()
        {
            return base.OnBackgroundClicked();
        }
    }
}
