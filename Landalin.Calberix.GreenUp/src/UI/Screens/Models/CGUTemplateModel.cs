/*
 * Holds the bindable state of one titled text block with a checkbox: title, body text, checkbox
 * label, a validated flag and an automation identifier. Every property setter first compares the
 * new value with the stored one and returns without notifying when they match; otherwise it stores
 * the value and raises PropertyChanged through OnPropertyChanged, whose caller-name attribute
 * supplies the property name. The constructor writes the backing fields directly, so no
 * notifications are raised while an instance is being set up.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;
using Landalin.Calberix.GreenUp.Annotations;

namespace Landalin.Calberix.GreenUp.UI.Screens.Models
{
    using System;

    public class CGUTemplateModel : INotifyPropertyChanged
    {
        private bool _isValidated;

        private string _titleText;

        private string _contentText;

        private string _checkBoxText;

        private string _dynamicAutomationId;

        public bool IsValidated
        {
            get
            {
                return _isValidated;
            }
            set
            {
                if (_isValidated == value)
                {
                    return;
                }

                _isValidated = value;
                this.OnPropertyChanged();
            }
        }

        public string TitleText
        {
            get
            {
                return _titleText;
            }
            set
            {
                // Ordinal comparison is case-sensitive and culture-independent, so changing
                // "Title" to "title" notifies, while two nulls compare equal and setting null over
                // null raises nothing.
                if (string.Equals(_titleText, value, StringComparison.Ordinal))
                {
                    return;
                }

                _titleText = value;
                this.OnPropertyChanged();
            }
        }

        public string ContentText
        {
            get
            {
                return _contentText;
            }
            set
            {
                if (string.Equals(_contentText, value, StringComparison.Ordinal))
                {
                    return;
                }

                _contentText = value;
                this.OnPropertyChanged();
            }
        }

        public string CheckBoxText
        {
            get
            {
                return _checkBoxText;
            }
            set
            {
                if (string.Equals(_checkBoxText, value, StringComparison.Ordinal))
                {
                    return;
                }

                _checkBoxText = value;
                this.OnPropertyChanged();
            }
        }

        public string DynamicAutomationId
        {
            get
            {
                return _dynamicAutomationId;
            }
            set
            {
                if (string.Equals(_dynamicAutomationId, value, StringComparison.Ordinal))
                {
                    return;
                }

                _dynamicAutomationId = value;
                this.OnPropertyChanged();
            }
        }

        public CGUTemplateModel(string titleText, string contentText, string checkBoxText, bool defaultValidate, int positionId)
        {
            _isValidated = defaultValidate;
            _contentText = contentText;
            _checkBoxText = checkBoxText;
            _titleText = titleText;
            // The identifier is built from the position, for example positionId 3 gives
            // "Checkbox_Id_3" and -1 gives "Checkbox_Id_-1", so checkboxes get distinct ids when
            // their positions differ.
            _dynamicAutomationId = "Checkbox_Id_" + positionId;
        }

        public event PropertyChangedEventHandler PropertyChanged;
        
        [NotifyPropertyChangedInvocator]
        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            // The null-conditional call skips raising when no handler is subscribed; the caller's
            // member name, such as "IsValidated", is passed as the changed property.
            this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
