/*
 * Minimal page model with no data loading. Every time its page appears it routes that page's
 * back-button presses to OnBackPressed. Subclasses override OnBackPressed to decide whether back
 * is blocked.
 */
using System;
using Landalin.Calberix.GreenUp.Core.UI.Pages;
using Landalin.Calberix.GreenUp.Domain.Exceptions;
using Landalin.Calberix.GreenUp.Domain.Exceptions.Bluetooth;
using Landalin.Calberix.GreenUp.Domain.Exceptions.Eliot;
using Landalin.Calberix.GreenUp.Services.Contracts;
using Landalin.Calberix.GreenUp.UI.Popups.PageModels;
using Landalin.Calberix.GreenUp.UI.Resources.Locations;
using Landalin.Calberix.GreenUp.UI.Resources.Other;
using FreshMvvm;
using Xamarin.Forms;

namespace Landalin.Calberix.GreenUp.Core.UI.PageModels
{
    public class PageModelEmptyBase : FreshBasePageModel
    {
        /// <summary>
        /// The value handed to PageBase.SetBackResult; the default false allows going back.
        /// </summary>
        protected virtual bool OnBackPressed()
        {
            return false;
        }

        protected override void ViewIsAppearing(object sender, EventArgs e)
        {
            base.ViewIsAppearing(sender, e);
            Init();
        }

        public void Init()
        {
            // Only PageBase pages raise BackButtonPressed, so other pages get the default back
            // behaviour. Removed first, so appearing again does not add it twice.
            if (CurrentPage is PageBase)
            {
                ((PageBase)CurrentPage).BackButtonPressed -= SetBackResult;
                ((PageBase)CurrentPage).BackButtonPressed += SetBackResult;
            }
        }

        /// <summary>
        /// Releases PageBase.OnBackButtonPressed, which blocks waiting for this answer.
        /// </summary>
        private void SetBackResult(object sender, EventArgs args)
        {
            ((PageBase)CurrentPage).SetBackResult(OnBackPressed());
        }
    }
}
