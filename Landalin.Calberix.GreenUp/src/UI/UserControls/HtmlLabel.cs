using Xamarin.Forms;

namespace Landalin.Calberix.GreenUp.UI.UserControls
{
    /// <summary>
    /// A Label whose Text is HTML. The Android head's HtmlLabelRenderer reads the attached
    /// properties below (they can also be set on a plain Label) and shows the text through
    /// Html.FromHtml, wrapped by LabelRendererHelper.
    /// </summary>
    public class HtmlLabel : Label
    {
        #region Fields
        /// <summary>
        /// Whether Text is rendered as HTML. True by default: an HtmlLabel shows HTML unless told
        /// otherwise.
        /// </summary>
        public static readonly BindableProperty IsHtmlProperty = BindableProperty.CreateAttached("IsHtml", typeof(bool), typeof(HtmlLabel), true);

        /// <summary>
        /// Whether the tags are stripped first (HtmlToText.ConvertHtml), showing plain text.
        /// </summary>
        public static readonly BindableProperty RemoveHtmlTagsProperty = BindableProperty.CreateAttached("RemoveHtmlTags", typeof(bool), typeof(HtmlLabel), false);

        /// <summary>
        /// Label's own MaxLines (-1 for no limit), re-exposed under the name the renderer reads. The
        /// Android HtmlLabelRenderer allows 1000 lines whatever the value.
        /// </summary>
        public static new readonly BindableProperty MaxLinesProperty = Label.MaxLinesProperty;
        #endregion

        #region Methods
        public static bool GetIsHtml(BindableObject view) => (bool)view.GetValue(IsHtmlProperty);

        public static void SetIsHtml(BindableObject view, bool value) => view.SetValue(IsHtmlProperty, value);

        public static bool GetRemoveHtmlTags(BindableObject view) => (bool)view.GetValue(RemoveHtmlTagsProperty);

        public static void SetRemoveHtmlTags(BindableObject view, bool value) => view.SetValue(RemoveHtmlTagsProperty, value);

        public static int GetMaxLines(BindableObject view) => (int)view.GetValue(MaxLinesProperty);

        public static void SetMaxLines(BindableObject view, int value) => view.SetValue(MaxLinesProperty, value);
        #endregion
    }
}
