/*
 * Renders the shared RadioButton element as an AppCompat radio button. The native control is built
 * once with a fixed white and gray button tint. After that, values flow both ways: element text,
 * checked state, colour and font are copied onto the control when it is attached and when each
 * named property changes. A tap on the native button writes the checked state back to the element.
 * A text colour of Default restores the colours the fresh native button had.
 */
using System;
using Android.Widget;
using Android.Content.Res;
using Android.Graphics;
using Android.Renderscripts;
using Android.Support.V7.Widget;
using Android.Support.V4.Widget;

using Landalin.Calberix.GreenUp.Droid.Renderers;
using Landalin.Calberix.GreenUp.Droid.Helpers;
using Landalin.Calberix.GreenUp.PlatformServices;

using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Android.Runtime;



[assembly: ExportRenderer(typeof(Landalin.Calberix.GreenUp.UI.Renderers.RadioButton), typeof(RadioButtonRenderer))]
namespace Landalin.Calberix.GreenUp.Droid.Renderers
{
    public class RadioButtonRenderer : ViewRenderer<Calberix.GreenUp.UI.Renderers.RadioButton, global::Android.Widget.RadioButton>
    {
        /// <summary>
        /// These are captured from the newly built button before any custom colour is applied, so
        /// that a Default text colour can return to them later.
        /// </summary>
        private ColorStateList _defaultTextColor;

        protected override void OnElementChanged(ElementChangedEventArgs<Calberix.GreenUp.UI.Renderers.RadioButton> e)
        {
            base.OnElementChanged(e);

            // When the element is detached, the native control is left as it is.
            if (e.NewElement == null) // removed
                return;

            // The native button is created only once; a later element reuses it and only has its
            // values copied below.
            if (Control == null)
            {
                var radButton = new AppCompatRadioButton(Context);

                _defaultTextColor = radButton.TextColors;

                // Android matches these specs from top to bottom, and the first spec the state
                // satisfies wins. An enabled button always hits the first entry and is tinted
                // white. A disabled but checked button falls through to the gray entry.
                int[][] states = new int[][] {
                new int[] { Android.Resource.Attribute.StateEnabled }, // enabled
                new int[] { Android.Resource.Attribute.StateEnabled }, // enabled
                new int[] { Android.Resource.Attribute.StateChecked }, // checked
                new int[] { Android.Resource.Attribute.StatePressed }  // pressed
                };

                // Each colour pairs by index with the state spec above, so both arrays must stay
                // the same length and order.
                int[] colors = new int[] {
                Android.Graphics.Color.White,
                Android.Graphics.Color.White,
                Android.Graphics.Color.Gray,
                Android.Graphics.Color.White
                };

                var buttonTintList = new ColorStateList(states, colors);

                radButton.SupportButtonTintList = buttonTintList;

                // Subscribing before the control is handed over means user toggles reach the
                // element from the start.
                radButton.CheckedChange += radButton_CheckedChange;
                SetNativeControl(radButton);
            }

            // Text and checked state are copied each time a new element is attached.
            Control.Text = e.NewElement.Text;
            Control.Checked = e.NewElement.Checked;

            UpdateTextColor();

            // A size of zero or less keeps the native button's own text size.
            if (e.NewElement.FontSize > 0)
            {
                Control.TextSize = (float)e.NewElement.FontSize;
            }

            if (!string.IsNullOrEmpty(e.NewElement.FontName))
            {
                Control.Typeface = FontHelper.TrySetFont(e.NewElement.FontName, Context);
            }
        }

        /// <summary>
        /// A native toggle is pushed back into the element's Checked value, which keeps bindings on
        /// the shared element in step.
        /// </summary>
        private void radButton_CheckedChange(object sender, global::Android.Widget.CompoundButton.CheckedChangeEventArgs e)
        {
            Element.Checked = e.IsChecked;
        }

        protected override void OnElementPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            base.OnElementPropertyChanged(sender, e);

            // Names are matched as literal strings, so they must equal the element's property
            // names exactly. Other properties are ignored here.
            switch (e.PropertyName)
            {
                case "Checked":
                    Control.Checked = Element.Checked;
                    break;
                case "Text":
                    Control.Text = Element.Text;
                    break;
                case "TextColor":
                    UpdateTextColor();
                    break;
                case "FontName":
                    if (!string.IsNullOrEmpty(Element.FontName))
                    {
                        Control.Typeface = FontHelper.TrySetFont(Element.FontName, Context);
                    }
                    break;
                case "FontSize":
                    if (Element.FontSize > 0)
                    {
                        Control.TextSize = (float)Element.FontSize;
                    }
                    break;
            }
        }

        private void UpdateTextColor()
        {
            if (Control == null || Element == null)
            {
                return;
            }



            // A Default element colour returns the control to the colour list captured when it was
            // built.
            if (Element.TextColor == Xamarin.Forms.Color.Default)
            {
                Control.SetTextColor(_defaultTextColor);
            }
            else
            {
                Control.SetTextColor(Element.TextColor.ToAndroid());
            }
        }
    }
}
