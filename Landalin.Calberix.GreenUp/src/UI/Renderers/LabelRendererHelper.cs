using System;
using System.Net;
using System.Text;
using Landalin.Calberix.GreenUp.UI.UserControls;
using Xamarin.Forms;

namespace Landalin.Calberix.GreenUp.UI.Renderers
{
    /// <summary>
    /// Builds the HTML that HtmlLabelRenderer passes to Html.FromHtml for a label. The renderer
    /// then drops the last character of the result, so the HTML always ends with a "&lt;br&gt;",
    /// which becomes exactly one trailing new line, and the label's own last character is kept.
    /// </summary>
    public class LabelRendererHelper
    {
        private readonly Label _label;
        private readonly string _text;

        public LabelRendererHelper(Label label, string text)
        {
            _label = label;
            _text = text;
        }

        /// <summary>
        /// The text wrapped in a span coloured like the label, e.g. with TextColor White:
        /// &lt;span style="color:#FFFFFF"&gt;text&lt;/span&gt;&lt;br&gt;. Color.Default adds no span.
        /// Size, typeface, bold/italic and alignment are not repeated here: the base LabelRenderer
        /// already sets them on the TextView, and the spans inherit them. When the label's
        /// RemoveHtmlTags is set the text is plain (HtmlToText's output), so it is encoded and its
        /// new lines become &lt;br&gt;; otherwise it is passed as HTML.
        /// </summary>
        public override string ToString()
        {
            var body = _text ?? string.Empty;
            if (_label != null && HtmlLabel.GetRemoveHtmlTags(_label))
            {
                body = WebUtility.HtmlEncode(body).Replace("\r\n", "\n").Replace("\n", "<br>");
            }

            var html = new StringBuilder();
            var color = _label?.TextColor ?? Color.Default;
            if (color != Color.Default)
            {
                html.Append("<span style=\"color:#")
                    .Append(ToByte(color.R).ToString("X2"))
                    .Append(ToByte(color.G).ToString("X2"))
                    .Append(ToByte(color.B).ToString("X2"))
                    .Append("\">")
                    .Append(body)
                    .Append("</span>");
            }
            else
            {
                html.Append(body);
            }

            return html.Append("<br>").ToString();
        }

        private static int ToByte(double component) => (int)Math.Round(Math.Max(0, Math.Min(1, component)) * 255);
    }
}
