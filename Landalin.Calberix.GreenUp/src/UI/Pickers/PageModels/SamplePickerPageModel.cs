/*
 * Picker popup that edits one text value and hands it back as a SamplePickerModel. Init prefills
 * TextField from a SamplePickerModel passed in, bindings track edits through TextField, and
 * SetResult wraps the current text in a new model.
 */
using Landalin.Calberix.GreenUp.Core.UI.PageModels;
using Landalin.Calberix.GreenUp.UI.Pickers.Models;

namespace Landalin.Calberix.GreenUp.UI.Pickers.PageModels
{
    public class SamplePickerPageModel : PickerPageModelBase<SamplePickerModel>
    {
        private string _textField;
        public string TextField
        {
            get => _textField;
            set
            {
                // The comparison is case-sensitive, unlike the create-plant popup, so typing
                // "paris" over "Paris" stores the new text and notifies bindings.
                if (string.Equals(_textField, value))
                    return;
                
                _textField = value;
                RaisePropertyChanged(nameof(TextField));
            }
        }

        public override void Init(object initData)
        {
            base.Init(initData);
            // Only a SamplePickerModel prefills the text; other initData leaves it empty.
            if (initData is SamplePickerModel sample)
            {
                TextField = sample.Text;
            }
        }
        
        protected override void SetResult()
        {
            // Returns the text as typed, with no character filtering.
            Result = new SamplePickerModel { Text = TextField };
        }        
    }
}
