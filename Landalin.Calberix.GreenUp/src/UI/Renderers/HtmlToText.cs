using System.Net;
using System.Text.RegularExpressions;

namespace Landalin.Calberix.GreenUp.UI.Renderers
{
    /// <summary>
    /// Turns HTML into the plain text a browser would show, keeping its line breaks.
    /// </summary>
    public static class HtmlToText
    {
        private static readonly Regex Hidden = new Regex(@"<!--.*?-->|<(script|style|head)\b[^>]*>.*?</\1\s*>", RegexOptions.IgnoreCase | RegexOptions.Singleline);
        private static readonly Regex Whitespace = new Regex(@"\s+");
        private static readonly Regex LineBreak = new Regex(@"<br\s*/?>", RegexOptions.IgnoreCase);
        private static readonly Regex ListItem = new Regex(@"<li\b[^>]*>", RegexOptions.IgnoreCase);
        private static readonly Regex Block = new Regex(@"</?(p|div|h[1-6]|ul|ol|tr|table|blockquote|pre)\b[^>]*>", RegexOptions.IgnoreCase);
        private static readonly Regex Tag = new Regex(@"<[^>]*>");
        private static readonly Regex SpacesAroundNewline = new Regex(@"[ \t]*\n[ \t]*");
        private static readonly Regex BlankLines = new Regex(@"\n{3,}");

        /// <summary>
        /// Drops comments, scripts and styles, folds source whitespace to single spaces as HTML
        /// does, turns &lt;br&gt; into a new line, block elements (p, div, h1-h6, lists, table
        /// rows) into line breaks and each list item into a "• " line, strips the other tags and
        /// decodes entities last, so "&amp;lt;b&amp;gt;" stays the text "&lt;b&gt;". At most one
        /// blank line is kept in a row; the result is trimmed. Null gives an empty string.
        /// </summary>
        public static string ConvertHtml(string html)
        {
            if (string.IsNullOrEmpty(html))
            {
                return string.Empty;
            }

            var text = Hidden.Replace(html, string.Empty);
            text = Whitespace.Replace(text, " ");
            text = LineBreak.Replace(text, "\n");
            text = ListItem.Replace(text, "\n\u2022 ");
            text = Block.Replace(text, "\n");
            text = Tag.Replace(text, string.Empty);
            text = WebUtility.HtmlDecode(text);
            text = SpacesAroundNewline.Replace(text, "\n");
            text = BlankLines.Replace(text, "\n\n");
            return text.Trim();
        }
    }
}
