/*
 * Shows the user's profile through the injected account service when the link is loaded and
 * returns true once that finishes. OnPropertyChanged lets bindings be told of changes.
 */
using Landalin.Calberix.GreenUp.Core;
using Landalin.Calberix.GreenUp.Services.Contracts;
using System;
using System.ComponentModel;
using System.Threading.Tasks;

namespace Landalin.Calberix.GreenUp.UI.Links
{
    public class MyAccountLink : NavigationLink, System.ComponentModel.INotifyPropertyChanged
    {
        private readonly IEliotAccountService _eliotAccountService;

        public MyAccountLink(IEliotAccountService eliotAccountService)
        {
            _eliotAccountService = eliotAccountService;
        }
        
        public async override Task<bool> LoadLink()
        {
            // If ShowUserProfile throws, the exception surfaces through the returned task and true
            // is not reached.
            await _eliotAccountService.ShowUserProfile();
            return true;
        }

        [field: NonSerialized]
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        public virtual void OnPropertyChanged(String propertyName)
        {
            // With no subscribers the event is null, so the call is skipped.
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
