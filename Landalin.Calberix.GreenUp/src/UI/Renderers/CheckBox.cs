using System;
using Landalin.Calberix.GreenUp.UI.Resources.AttachedProperties;
using Landalin.Calberix.GreenUp.UI.Resources.Other;
using Xamarin.Forms;

namespace Landalin.Calberix.GreenUp.UI.Renderers
{
    /// <summary>
    /// The app's own check box: the check picto (ImagePaths.CheckBoxOnImgPath/CheckBoxOffImgPath)
    /// followed by a label showing DefaultText. Tapping the picto or the label toggles Checked.
    /// Built from plain Forms views, so it needs no platform renderer. Its name clashes with
    /// Xamarin.Forms.CheckBox: code that imports both namespaces must alias or qualify it.
    /// </summary>
    public class CheckBox : ContentView
    {
        #region Fields
        /// <summary>
        /// The text shown beside the box. Bind it one way, e.g. DefaultText="{Binding CheckBoxText}".
        /// </summary>
        public static BindableProperty DefaultTextProperty = BindableProperty.Create("DefaultText", typeof(string), typeof(CheckBox), string.Empty, BindingMode.OneWay,
            propertyChanged: (bindable, oldValue, newValue) => ((CheckBox)bindable)._label.Text = (string)newValue);

        /// <summary>
        /// Whether the box is ticked. Two-way by default, so Checked="{Binding IsValidated}" writes
        /// the user's taps back to the page model.
        /// </summary>
        public static BindableProperty CheckedProperty = BindableProperty.Create("Checked", typeof(bool), typeof(CheckBox), false, BindingMode.TwoWay,
            propertyChanged: (bindable, oldValue, newValue) => ((CheckBox)bindable).UpdateImage());

        /// <summary>
        /// Colour of the text. White by default, as the app draws white text on a dark background.
        /// </summary>
        public static BindableProperty TextColorProperty = BindableProperty.Create("TextColor", typeof(Color), typeof(CheckBox), Color.White, BindingMode.OneWay,
            propertyChanged: (bindable, oldValue, newValue) => ((CheckBox)bindable)._label.TextColor = (Color)newValue);

        /// <summary>
        /// Alias of IterationAttachedProperties.DynamicIdProperty. CGUPage.FindVisualChildren only
        /// collects elements whose type declares a field with "DynamicId" in its name, so this
        /// field is what lets the CGU page number the "Checkbox_#" id of each block.
        /// </summary>
        public static readonly BindableProperty DynamicIdProperty = IterationAttachedProperties.DynamicIdProperty;

        private readonly Image _image;
        private readonly Label _label;
        #endregion

        #region Constructor
        public CheckBox()
        {
            _image = new Image { WidthRequest = 24, HeightRequest = 24, VerticalOptions = LayoutOptions.Center };
            _label = new Label { TextColor = Color.White, VerticalOptions = LayoutOptions.Center, LineBreakMode = LineBreakMode.WordWrap };
            // One recogniser per leaf (none on the container), so a tap toggles once whichever
            // part receives it.
            AddTap(_image);
            AddTap(_label);
            Content = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Spacing = 10,
                Children = { _image, _label }
            };
            UpdateImage();
        }
        #endregion

        #region Properties
        public string DefaultText
        {
            get { return (string)GetValue(DefaultTextProperty); }
            set { SetValue(DefaultTextProperty, value); }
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
        #endregion

        #region Methods
        private void AddTap(View view)
        {
            var tap = new TapGestureRecognizer();
            tap.Tapped += OnTapped;
            view.GestureRecognizers.Add(tap);
        }

        private void OnTapped(object sender, EventArgs e)
        {
            // A disabled box ignores taps, like the platform check boxes.
            if (IsEnabled)
            {
                Checked = !Checked;
            }
        }

        private void UpdateImage()
        {
            _image.Source = Checked ? ImagePaths.CheckBoxOnImgPath : ImagePaths.CheckBoxOffImgPath;
        }
        #endregion
    }
}
