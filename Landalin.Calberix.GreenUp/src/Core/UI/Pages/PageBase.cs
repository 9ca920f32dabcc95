/*
 * ContentPage base with a bindable IsLoading flag and a back-button hook that lets a page model
 * decide whether back is allowed. The constructor applies the "PageBaseStyle" resource, so the
 * application resources must define that key.
 */
using System;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Landalin.Calberix.GreenUp.Core.UI.Pages
{
    public abstract class PageBase : ContentPage
    {
        #region static
        public new static readonly BindableProperty IsLoadingProperty =
            BindableProperty.Create("IsLoading", typeof(bool), typeof(PageBase), false, BindingMode.OneWay);
        #endregion

        #region Fields
        private TaskCompletionSource<bool> _backResulTaskCompletionSource;
        #endregion
        #region Properties
        /// <summary>
        /// The setter returns early when the value is unchanged, so no change notice is raised for
        /// it.
        /// </summary>
        public new bool IsLoading
        {
            get { return (bool)GetValue(IsLoadingProperty); }
            set
            {
                if (IsLoading == value)
                    return;
                SetValue(IsLoadingProperty, value);
                OnPropertyChanged("IsLoading");
            }
        }
        #endregion

        #region ctor
        protected PageBase()
        {
            Style = (Style)Application.Current.Resources["PageBaseStyle"];
        }
        #endregion
        #region Events
        /// <summary>
        /// Page models subscribe here; with no subscriber, OnBackButtonPressed keeps the default
        /// behaviour.
        /// </summary>
        public EventHandler BackButtonPressed;
        /// <summary>
        /// Completes the pending back-press wait. With no press pending the source is null and
        /// nothing happens, and a second call cannot change the result.
        /// </summary>
        public void SetBackResult(bool result = true)
        {
            try
            {
                _backResulTaskCompletionSource?.TrySetResult(result);
            }
            catch (Exception)
            {
            }
        }
        #endregion
        #region Page events

        /// <summary>
        /// Blocks the calling thread until a BackButtonPressed subscriber calls SetBackResult. The
        /// answer is returned to the platform, where true keeps the page. Without a subscriber
        /// the default back behaviour applies.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            if (BackButtonPressed == null)
                return base.OnBackButtonPressed();
            // A new source per press, so each press waits for its own answer.
            _backResulTaskCompletionSource = new TaskCompletionSource<bool>();
            BackButtonPressed?.Invoke(this, EventArgs.Empty);
            _backResulTaskCompletionSource?.Task?.Wait();
            return _backResulTaskCompletionSource?.Task?.Result ?? true;
        }
        #endregion
    }
}
