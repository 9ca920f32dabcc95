/*
 * Logs the user out when the link is loaded: the injected account service disconnects the current
 * page model, and the method then returns false, unlike the other links.
 */
using Landalin.Calberix.GreenUp.Core;
using Landalin.Calberix.GreenUp.Services.Contracts;
using System;
using System.ComponentModel;
using System.Threading.Tasks;

namespace Landalin.Calberix.GreenUp.UI.Links
{
    public class LogoutLink : NavigationLink, System.ComponentModel.INotifyPropertyChanged
    {
        private readonly IEliotAccountService _eliotAccountService;

        public LogoutLink(IEliotAccountService eliotAccountService)
        {
            _eliotAccountService = eliotAccountService;
        }

        public async override Task<bool> LoadLink()
        {
            // This already completed task only keeps the method async and adds no delay before the
            // disconnect.
            await Task.FromResult(true);
            _eliotAccountService.DisconnectUser(CurrentPageModel);
            return false;
        }

        /// <summary>
        /// Marks the event's backing field so its subscribers are skipped by binary serialization.
        /// </summary>
        [field: NonSerialized]
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        public virtual void OnPropertyChanged(String propertyName)
        {
            // With no subscribers the event is null and nothing is raised.
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
