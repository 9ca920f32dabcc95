using System;
using System.ComponentModel;

namespace Landalin.Calberix.GreenUp.Core.UI.Models
{
    /// <summary>
    /// PageModelState
    /// </summary>
    /// <seealso cref="System.ComponentModel.INotifyPropertyChanged" />
    public class PageModelState : INotifyPropertyChanged
    {
        #region Properties

        /// <summary>
        /// IsFecthingData
        /// </summary>
        private bool isFetchingData;

        /// <summary>
        /// Gets or sets a value indicating whether this instance is fetching data.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is fetching data; otherwise, <c>false</c>.
        /// </value>
        public bool IsFetchingData
        {
            get
            {
                return isFetchingData;
            }

            set
            {
                // The equality guard keeps a repeated value from raising change events.
                if (isFetchingData == value)
                {
                    return;
                }

                isFetchingData = value;
                // ShowContent is derived from this flag, so bindings on it must be told to refresh
                // too.
                OnPropertyChanged(nameof(ShowContent));
                OnPropertyChanged(nameof(IsFetchingData));
            }
        }

        /// <summary>
        /// IsFetchingDataError
        /// </summary>

        private bool isFetchingError;

        /// <summary>
        /// Gets or sets a value indicating whether this instance is fetching error.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is fetching error; otherwise, <c>false</c>.
        /// </value>
        public bool IsFetchingError
        {
            get
            {
                return isFetchingError;
            }

            set
            {
                if (isFetchingError == value)
                {
                    return;
                }

                isFetchingError = value;
                // ShowContent also depends on the error flag, so it is raised here as well.
                OnPropertyChanged(nameof(ShowContent));
                OnPropertyChanged(nameof(IsFetchingError));
            }
        }

        /// <summary>
        /// Gets a value indicating whether [show content].
        /// </summary>
        /// <value>
        ///   <c>true</c> if [show content]; otherwise, <c>false</c>.
        /// </value>
        public bool ShowContent
        {
            get
            {
                // Content shows only when neither flag is set; for example, loading false with
                // error true hides it.
                return !IsFetchingData && !IsFetchingError;
            }
        }

        #endregion

        /// <summary>
        /// Occurs when a property value changes.
        /// </summary>
        [field: NonSerialized]
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raises the <see cref="E:PropertyChanged" /> event.
        /// </summary>
        /// <param name="propertyName">Name of the property.</param>
        public virtual void OnPropertyChanged(string propertyName)
        {
            // Copying the handler first means an unsubscribe after the null check cannot null the
            // delegate that is then invoked.
            var handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
