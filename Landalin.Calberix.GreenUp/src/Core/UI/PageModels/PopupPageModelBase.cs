/*
 * Popup page-model base that adds navigation bookkeeping, its own PropertyChanged event and a
 * confirmation result. Close records whether the popup was confirmed and removes the popup-stack
 * entry whose page model is this one. The disappearing handler then completes ConfirmedTask with
 * that flag, so a caller awaiting ConfirmedTask.Task learns how the popup ended. WireEvents must
 * connect the page's Appearing and Disappearing for this to happen. On the first appearing inside
 * a NavigationPage, the model subscribes to Popped, so popping its page raises PageWasPopped and
 * unhooks the page.
 */
using FreshMvvm;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Landalin.Calberix.GreenUp.Core.UI.PageModels
{
    public abstract class PopupPageModelBase : PageModelBase, INotifyPropertyChanged
    {
        /// <summary>
        /// Set by Close and read when the page disappears to complete ConfirmedTask.
        /// </summary>
        protected bool _confirmed;

        /// <summary>
        /// Set only once Popped is subscribed; a page without a NavigationPage parent tries again
        /// on each appearing.
        /// </summary>
        private bool _alreadyAttached;

        private string _currentNavigationServiceName = "DefaultNavigationServiceName";
        private string _previousNavigationServiceName;
        private ObservableCollection<ToolbarItem> _toolbarItems;
        private FreshBasePageModel _previousPageModel;
        private Page _currentPage;
        private TaskCompletionSource<bool> _confirmedTask = new TaskCompletionSource<bool>();

        /// <summary>
        /// Properties of this class raise this event. Since INotifyPropertyChanged is listed again,
        /// listeners using the interface attach to this event.
        /// </summary>
        public new event PropertyChangedEventHandler PropertyChanged;

        public string CurrentNavigationServiceName
        {
            get { return _currentNavigationServiceName; }
            set
            {
                if (string.Equals(_currentNavigationServiceName, value))
                    return;
                _currentNavigationServiceName = value;
                RaisePropertyChanged();
            }
        }

        public string PreviousNavigationServiceName
        {
            get { return _previousNavigationServiceName; }
            set
            {
                if (string.Equals(_previousNavigationServiceName, value))
                    return;
                _previousNavigationServiceName = value;
                RaisePropertyChanged();
            }
        }

        public ObservableCollection<ToolbarItem> ToolbarItems
        {
            get { return _toolbarItems; }
            set
            {
                if (Equals(_toolbarItems, value))
                    return;
                _toolbarItems = value;
                RaisePropertyChanged();
            }
        }

        public FreshBasePageModel PreviousPageModel
        {
            get { return _previousPageModel; }
            set
            {
                if (Equals(_previousPageModel, value))
                    return;
                _previousPageModel = value;
                RaisePropertyChanged();
            }
        }

        public Page CurrentPage
        {
            get { return _currentPage; }
            set
            {
                if (Equals(_currentPage, value))
                    return;
                _currentPage = value;
                RaisePropertyChanged();
            }
        }

        public TaskCompletionSource<bool> ConfirmedTask
        {
            get { return _confirmedTask; }
            set
            {
                if (Equals(_confirmedTask, value))
                    return;
                _confirmedTask = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// True only when a previous service name is set and differs from the current one. With
        /// previous "Main" and current "Modal" it is true; with previous null it is false.
        /// </summary>
        public bool IsModalAndHasPreviousNavigationStack()
        {
            return (!string.IsNullOrWhiteSpace(PreviousNavigationServiceName)) &&
                   (PreviousNavigationServiceName != CurrentNavigationServiceName);
        }

        public virtual void ReverseInit(object returnedData)
        {
        }

        public virtual void Init(object initData)
        {

        }

        /// <summary>
        /// Unhooks Popped, Appearing and Disappearing and clears BindingContext, so the page no
        /// longer refers to this model; CurrentPage must be set.
        /// </summary>
        public void RaisePageWasPopped()
        {
            if (PageWasPopped != null)
                PageWasPopped(this, EventArgs.Empty);

            var navigationPage = CurrentPage.Parent as NavigationPage;
            if (navigationPage != null)
                navigationPage.Popped -= HandleNavPagePopped;

            CurrentPage.Appearing -= ViewIsAppearing;
            CurrentPage.Disappearing -= ViewIsDisappearing;
            CurrentPage.BindingContext = null;
        }


        public void ClosePopup()
        {
            // Closing this way completes ConfirmedTask with false.
            Close(false);
        }

        public event System.EventHandler PageWasPopped;

        protected new void RaisePropertyChanged([CallerMemberName] string propertyName = null)
        {
            var handler = PropertyChanged;
            if (handler == null)
                return;
            handler(this, new PropertyChangedEventArgs(propertyName));
        }

        internal void WireEvents(Page page)
        {
            page.Appearing += ViewIsAppearing;
            page.Disappearing += ViewIsDisappearing;
        }

        /// <summary>
        /// Last throws InvalidOperationException when no popup on the stack has this model. The
        /// method is async void, so callers return before the removal ends.
        /// </summary>
        protected virtual async void Close(bool confirm = false)
        {
            _confirmed = confirm;
            await PopupNavigation.RemovePageAsync(PopupNavigation.PopupStack.Last((page) => page.GetModel() == this), true);
        }

        protected virtual void ViewIsDisappearing(object sender, EventArgs e)
        {
            // TrySetResult keeps only the first result; a later disappearing does not change what
            // an awaiting caller got.
            ConfirmedTask.TrySetResult(_confirmed);
        }

        protected virtual void ViewIsAppearing(object sender, EventArgs e)
        {
            if (_alreadyAttached)
                return;

            AttachPageWasPoppedEvent();
        }

        private void AttachPageWasPoppedEvent()
        {
            var navigationPage = CurrentPage.Parent as NavigationPage;
            if (navigationPage == null)
                return;

            _alreadyAttached = true;
            navigationPage.Popped += HandleNavPagePopped;
        }

        private void HandleNavPagePopped(object sender, NavigationEventArgs e)
        {
            // Popped fires for any page leaving that NavigationPage; only this model's own page is
            // handled.
            if (e.Page != CurrentPage)
                return;

            RaisePageWasPopped();
        }
    }
}
