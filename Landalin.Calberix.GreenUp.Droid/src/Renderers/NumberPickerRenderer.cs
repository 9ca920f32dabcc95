/*
 * Renders the shared NumberPicker element as an Android NumberPicker that shows the element's
 * Items as labels. The selected index is kept in sync in both directions. Text is drawn in white
 * with the element's font. Reflection reaches private widget fields for the divider and the wheel
 * paint. SourceChanged resets the range and labels, while font changes and each scroll reapply
 * styling.
 */
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Util;
using Android.Widget;
using Java.Lang.Reflect;
using System;
using System.Linq;
using Xamarin.Forms.Platform.Android;
using Xamarin.Forms;
using Landalin.Calberix.GreenUp.Droid.Renderers;
using Landalin.Calberix.GreenUp.Droid.Helpers;
using Color = Android.Graphics.Color;

[assembly: ExportRenderer(typeof(Landalin.Calberix.GreenUp.UI.Renderers.NumberPicker), typeof(NumberPickerRenderer))]
namespace Landalin.Calberix.GreenUp.Droid.Renderers
{
    public class NumberPickerRenderer : ViewRenderer<UI.Renderers.NumberPicker, NumberPicker>
    {
        protected override void OnElementChanged(ElementChangedEventArgs<UI.Renderers.NumberPicker> e)
        {
            base.OnElementChanged(e);

            // A removed element (null) gets no native picker.
            if (e.NewElement != null)
            {
                var numberPicker = new NumberPicker(Context);
                // mSelectionDivider is a private field of the Android widget. It is replaced with
                // a white color drawable so the selection lines show white, and getting it throws
                // if the field is absent.
                var dividerField = Java.Lang.Class.FromType(typeof(NumberPicker)).GetDeclaredField("mSelectionDivider");
                dividerField.Accessible = true;
                var dividerDrawable = new ColorDrawable(Color.White);
                dividerField.Set(numberPicker, dividerDrawable);
                SetNativeControl(numberPicker);
                // The handler writes each picked index back to the element.
                Control.ValueChanged += NumberPicker_ValueChanged;
                StyleNumberPicker(numberPicker, e.NewElement);
            }
            // Unsubscribing the old element stops a replaced element from driving this renderer.
            if (e.OldElement != null)
            {
                e.OldElement.SourceChanged -= NewElement_SourceChanged;
            }

            if (e.NewElement != null)
            {
                e.NewElement.SourceChanged += NewElement_SourceChanged;
            }
        }

        private void NewElement_SourceChanged(object sender, System.EventArgs e)
        {
            // A null or empty Items list leaves the previous range and labels in place.
            if (Element.Items != null && Element.Items.Any())
            {
                // The old labels are dropped first, as a wider range than they cover throws.
                Control.SetDisplayedValues(null);
                // Values map one to one onto labels; three items give a range from 0 to 2.
                Control.MaxValue = Element.Items.Count - 1;
                Control.MinValue = 0;
                Control.SetDisplayedValues(Element.Items.ToArray());
            }
        }

        protected override void OnElementPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            base.OnElementPropertyChanged(sender, e);

            switch (e.PropertyName)
            {
                case nameof(Element.SelectedItem):
                    // The element's selected index becomes the wheel position.
                    Control.Value = Element.SelectedIndex;
                    break;
                case nameof(Element.FontName):
                case nameof(Element.FontSize):
                    StyleNumberPicker(Control, Element);
                    break;
            }
        }

        private void NumberPicker_ValueChanged(object sender, NumberPicker.ValueChangeEventArgs e)
        {
            // Styling is reapplied after each scroll so the child text keeps white text and the
            // element's font.
            Element.SelectedIndex = e.NewVal;
            StyleNumberPicker(Control, Element);
        }

        private NumberPicker StyleNumberPicker(Android.Views.ViewGroup viewGroup, Landalin.Calberix.GreenUp.UI.Renderers.NumberPicker element)
        {
            var count = Control.ChildCount;

            for (var i = 0; i < count; i++)
            {
                // Each direct child is cast to EditText; a child of another type throws here.
                var child = (EditText)viewGroup.GetChildAt(i);

                if (child != null)
                {
                    child.SetTextColor(Color.White);
                    if (element.FontSize > 0)
                    {
                        child.TextSize = (float)element.FontSize;
                    }

                    if (!string.IsNullOrEmpty(element.FontName))
                    {
                        child.Typeface = FontHelper.TrySetFont(element.FontName, Context);
                    }
                }

                // mSelectorWheelPaint is the private Paint used to draw wheel values. It gets
                // white, the child's typeface and the font size less 2 dip.
                var wheelPaintField = Control.Class.GetDeclaredField("mSelectorWheelPaint");
                wheelPaintField.Accessible = true;
                Paint paint = (Paint)wheelPaintField.Get(Control);

                // FontSize 18 gives 16 dip; ApplyDimension converts that to pixels by density, so
                // a density of 2.0 gives 32 px.
                paint.TextSize = TypedValue.ApplyDimension(ComplexUnitType.Dip, (float)element.FontSize - 2, Control.Resources.DisplayMetrics);
                paint.Color = Color.White;
                paint.SetTypeface(child.Typeface);
            }

            // Invalidate forces a redraw so the wheel uses the updated paint.
            Control.Invalidate();

            return null;
        }
    }
}
