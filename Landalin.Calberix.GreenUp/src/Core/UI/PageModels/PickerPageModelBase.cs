/*
 * Base for popup pickers that hand a result back to the code that opened them. That code awaits
 * SendResultBack.Task. Pick calls the subclass's SetResult to fill Result, completes the task with
 * it and pops the popup. Cancel completes the task with null. Because TrySetResult is used, only
 * the first Pick or Cancel decides the awaited value.
 */
using System.Threading.Tasks;
using System.Windows.Input;
using Landalin.Calberix.GreenUp.Helpers.SafeFormsCommand;
using FreshMvvm;
using Rg.Plugins.Popup.Services;

namespace Landalin.Calberix.GreenUp.Core.UI.PageModels
{
    public abstract class PickerPageModelBase<TResult> : PopupPageModelBase where TResult : class
    {
        #region Fields

        private TResult _result;
        /// <summary>
        /// One source per picker instance, so it completes once; a fresh picker result needs a new
        /// source assigned to SendResultBack.
        /// </summary>
        private TaskCompletionSource<TResult> _sendResultBack = new TaskCompletionSource<TResult>();

        #endregion

        #region Properties

        public TResult Result
        {
            get { return _result; }
            protected set
            {
                if (Equals(_result, value))
                    return;
                _result = value;
                RaisePropertyChanged();
            }
        }

        public TaskCompletionSource<TResult> SendResultBack
        {
            get { return _sendResultBack; }
            set
            {
                if (Equals(_sendResultBack, value))
                    return;
                _sendResultBack = value;
                RaisePropertyChanged();
            }
        }

        #endregion

        #region ICommands

        /// <summary>
        /// A new SafeCommand is built on every read of these properties.
        /// </summary>
        public ICommand CancelCommand => new SafeCommand(Cancel);

        public ICommand PickCommand => new SafeCommand(Pick);

        #endregion

        #region Commands execution

        public void Cancel()
        {
            Result = null;
            SendResultBack.TrySetResult(null);
            PopupNavigation.PopAsync();
        }

        public void Pick()
        {
            SetResult();
            SendResultBack.TrySetResult(Result);
            PopupNavigation.PopAsync();
        }

        protected abstract void SetResult();
        #endregion
    }
}
