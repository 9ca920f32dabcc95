/*
 * Renders labels that may hold HTML. When the element is created and whenever its text, HTML flags
 * or font and colour settings change, the text already on the native TextView is parsed as HTML
 * and set back as spannable, link-clickable text. Labels not flagged as HTML keep the plain text
 * the base renderer set. Line count is pinned separately, so MaxLines changes do not re-parse the
 * text.
 */
using Android.Content;
using Android.OS;
using Android.App;
using Android.Text;
using Android.Text.Method;
using Android.Widget;
using Java.Lang;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

using Landalin.Calberix.GreenUp.UI.Renderers;
using Landalin.Calberix.GreenUp.UI.UserControls;

namespace Landalin.Calberix.GreenUp.Droid.Renderers
{
    public class HtmlLabelRenderer : LabelRenderer
    {
        public HtmlLabelRenderer()
        {

        }
        public static void Initialize()
        {
        }

        protected override void OnElementChanged(ElementChangedEventArgs<Label> e)
        {
            base.OnElementChanged(e);

            // Without a native TextView there is nothing to update, so both steps are skipped.
            if (Control == null) // disposed
                return;

            UpdateText();
            UpdateMaxLines();
        }

        protected override void OnElementPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            base.OnElementPropertyChanged(sender, e);

            if (e.PropertyName == HtmlLabel.MaxLinesProperty.PropertyName)
            {
                UpdateMaxLines();
            }
            else if (e.PropertyName == Label.TextProperty.PropertyName
                || e.PropertyName == HtmlLabel.IsHtmlProperty.PropertyName
                || e.PropertyName == HtmlLabel.RemoveHtmlTagsProperty.PropertyName
                || e.PropertyName == Label.FontAttributesProperty.PropertyName
                || e.PropertyName == Label.FontFamilyProperty.PropertyName
                || e.PropertyName == Label.FontSizeProperty.PropertyName
                || e.PropertyName == Label.HorizontalTextAlignmentProperty.PropertyName
                || e.PropertyName == Label.TextColorProperty.PropertyName
                )
            {
                UpdateText();
            }
        }

        private void UpdateMaxLines()
        {
            // The limit is fixed at 1000 lines, whatever value the element's MaxLines holds.
            Control?.SetMaxLines(1000);
        }

        /// <summary>
        /// Only labels marked as HTML are converted. Empty text is skipped.
        /// </summary>
        private void UpdateText()
        {
            if (Control == null || Element == null)
                return;

            // This checks the native control's text, not the element's, so it relies on the base
            // renderer having copied the text first.
            if (string.IsNullOrEmpty(Control.Text))
                return;

            if (!HtmlLabel.GetIsHtml(Element))
                return;

            // With tag removal on, the native text goes through the HTML-to-text converter;
            // otherwise the element's raw text is used, tags included.
            var convertedText = (HtmlLabel.GetRemoveHtmlTags(Element)) ? HtmlToText.ConvertHtml(Control.Text) : Element.Text;
            // Makes links inside the parsed spans respond to taps.
            Control.MovementMethod = LinkMovementMethod.Instance;

            // The helper combines the element and the chosen text into one string, which Android
            // then parses into styled spans.
            ISpanned spanned = Html.FromHtml(new LabelRendererHelper(Element, convertedText).ToString());
            //to avoid padding on top
            Control.SetIncludeFontPadding(false);

            // The final character of the parsed result is removed whatever it is, so "Hello" would
            // become "Hell".
            spanned = RemoveLastChar(spanned);
            Control.SetText(spanned, TextView.BufferType.Spannable);
        }

        public ISpanned RemoveLastChar(ISpanned text)
        {
            // The builder copies the input and its spans, so the caller's span is left unchanged.
            SpannableStringBuilder tmp = new SpannableStringBuilder(text);
            // Empty text has no last character; the start index would be -1.
            if (text.Length() > 0)
                tmp.Delete(text.Length() - 1, text.Length());
            return tmp;
        }
    }
}
