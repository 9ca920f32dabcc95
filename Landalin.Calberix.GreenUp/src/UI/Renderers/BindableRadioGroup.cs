using System.Collections;
using System.ComponentModel;
using System.Linq;
using Xamarin.Forms;

namespace Landalin.Calberix.GreenUp.UI.Renderers
{
    /// <summary>
    /// A vertical list of RadioButtons, one per item of ItemsSource, of which at most one is
    /// checked: the one at SelectedIndex. Checking a button (a tap, or the native control) sets
    /// SelectedIndex. The buttons take an implicit Style with TargetType RadioButton from the
    /// resources, e.g. to set TextColor.
    /// </summary>
    public class BindableRadioGroup : StackLayout
    {
        #region Fields
        /// <summary>
        /// The captions, shown in order; each item is shown with ToString(). Bind it to a string
        /// list, e.g. ItemsSource="{Binding ItemsChargeMode}". Setting it rebuilds the buttons.
        /// </summary>
        public static BindableProperty ItemsSourceProperty = BindableProperty.Create("ItemsSource", typeof(IEnumerable), typeof(BindableRadioGroup), null, BindingMode.OneWay,
            propertyChanged: (bindable, oldValue, newValue) => ((BindableRadioGroup)bindable).BuildButtons());

        /// <summary>
        /// Index of the checked item, -1 for none. Two-way by default, so
        /// SelectedIndex="{Binding ItemSelected}" writes the user's choice back. It may be set
        /// before ItemsSource: the matching button is checked once the buttons exist.
        /// </summary>
        public static BindableProperty SelectedIndexProperty = BindableProperty.Create("SelectedIndex", typeof(int), typeof(BindableRadioGroup), -1, BindingMode.TwoWay,
            propertyChanged: (bindable, oldValue, newValue) => ((BindableRadioGroup)bindable).UpdateChecked());
        #endregion

        #region Properties
        public IEnumerable ItemsSource
        {
            get { return (IEnumerable)GetValue(ItemsSourceProperty); }
            set { SetValue(ItemsSourceProperty, value); }
        }

        public int SelectedIndex
        {
            get { return (int)GetValue(SelectedIndexProperty); }
            set { SetValue(SelectedIndexProperty, value); }
        }
        #endregion

        #region Methods
        private void BuildButtons()
        {
            foreach (var old in Children.OfType<RadioButton>())
            {
                old.PropertyChanged -= Button_PropertyChanged;
            }

            Children.Clear();
            if (ItemsSource == null)
            {
                return;
            }

            foreach (var item in ItemsSource)
            {
                var button = new RadioButton { Text = item?.ToString() };
                button.PropertyChanged += Button_PropertyChanged;
                Children.Add(button);
            }

            UpdateChecked();
        }

        /// <summary>
        /// Checks the button at SelectedIndex and unchecks the others.
        /// </summary>
        private void UpdateChecked()
        {
            for (var i = 0; i < Children.Count; i++)
            {
                if (Children[i] is RadioButton button)
                {
                    button.Checked = i == SelectedIndex;
                }
            }
        }

        private void Button_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            var button = (RadioButton)sender;
            // Only a button becoming checked moves the selection; the unchecks that follow are
            // made by UpdateChecked itself.
            if (e.PropertyName == RadioButton.CheckedProperty.PropertyName && button.Checked)
            {
                var index = Children.IndexOf(button);
                if (SelectedIndex == index)
                {
                    // Already selected: a tap on the checked button changes nothing.
                    return;
                }

                SelectedIndex = index;
            }
        }
        #endregion
    }
}
