using System;
using Xamarin.Forms;

namespace Landalin.Calberix.GreenUp.UI.Renderers
{
    /// <summary>
    /// One choice of a BindableRadioGroup. The Android head's RadioButtonRenderer draws it as a
    /// native radio button and reads Text, Checked, TextColor, FontName and FontSize. Without a
    /// renderer it shows its own label, "(•) text" when checked and "( ) text" otherwise; tapping
    /// the label checks it. Its name clashes with Xamarin.Forms.RadioButton: code that imports
    /// both namespaces must alias or qualify it.
    /// </summary>
    public class RadioButton : ContentView
    {
        #region Fields
        /// <summary>
        /// The caption. The group sets it from its ItemsSource.
        /// </summary>
        public static BindableProperty TextProperty = BindableProperty.Create("Text", typeof(string), typeof(RadioButton), string.Empty, BindingMode.OneWay,
            propertyChanged: (bindable, oldValue, newValue) => ((RadioButton)bindable).UpdateLabel());

        /// <summary>
        /// Whether this choice is selected. Two-way, as the native control writes user taps back.
        /// Becoming checked inside a group makes it the group's SelectedIndex.
        /// </summary>
        public static BindableProperty CheckedProperty = BindableProperty.Create("Checked", typeof(bool), typeof(RadioButton), false, BindingMode.TwoWay,
            propertyChanged: (bindable, oldValue, newValue) => ((RadioButton)bindable).UpdateLabel());

        /// <summary>
        /// Color.Default keeps the platform's theme colour.
        /// </summary>
        public static BindableProperty TextColorProperty = BindableProperty.Create("TextColor", typeof(Color), typeof(RadioButton), Color.Default, BindingMode.OneWay,
            propertyChanged: (bindable, oldValue, newValue) => ((RadioButton)bindable)._label.TextColor = (Color)newValue);

        /// <summary>
        /// A font asset or file name; null or empty keeps the default typeface.
        /// </summary>
        public static BindableProperty FontNameProperty = BindableProperty.Create("FontName", typeof(string), typeof(RadioButton), null, BindingMode.OneWay,
            propertyChanged: (bindable, oldValue, newValue) => ((RadioButton)bindable)._label.FontFamily = (string)newValue);

        /// <summary>
        /// Text size; zero or negative (the default) keeps the platform size.
        /// </summary>
        public static BindableProperty FontSizeProperty = BindableProperty.Create("FontSize", typeof(double), typeof(RadioButton), -1d, BindingMode.OneWay,
            propertyChanged: (bindable, oldValue, newValue) =>
            {
                if ((double)newValue > 0)
                {
                    ((RadioButton)bindable)._label.FontSize = (double)newValue;
                }
            });

        private readonly Label _label;
        #endregion

        #region Constructor
        public RadioButton()
        {
            _label = new Label { VerticalOptions = LayoutOptions.Center };
            var tap = new TapGestureRecognizer();
            // A tap only ever checks: unchecking is done by checking another choice.
            tap.Tapped += (sender, args) =>
            {
                if (IsEnabled)
                {
                    Checked = true;
                }
            };
            _label.GestureRecognizers.Add(tap);
            Content = _label;
            UpdateLabel();
        }
        #endregion

        #region Properties
        public string Text
        {
            get { return (string)GetValue(TextProperty); }
            set { SetValue(TextProperty, value); }
        }

        public bool Checked
        {
            get { return (bool)GetValue(CheckedProperty); }
            set { SetValue(CheckedProperty, value); }
        }

        public Color TextColor
        {
            get { return (Color)GetValue(TextColorProperty); }
            set { SetValue(TextColorProperty, value); }
        }

        public string FontName
        {
            get { return (string)GetValue(FontNameProperty); }
            set { SetValue(FontNameProperty, value); }
        }

        public double FontSize
        {
            get { return (double)GetValue(FontSizeProperty); }
            set { SetValue(FontSizeProperty, value); }
        }
        #endregion

        #region Methods
        private void UpdateLabel()
        {
            _label.Text = (Checked ? "(\u2022) " : "( ) ") + Text;
        }
        #endregion
    }
}
