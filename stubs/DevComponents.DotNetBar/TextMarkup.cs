// Stand-in for DevComponents DotNetBar: the text markup (<b>, <i>, <u>, <font color size face>, <br/>, <div width>) that labels render.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace DevComponents.DotNetBar
{
    internal static class TextMarkup
    {
        private static readonly Regex Tag = new Regex(@"<(/?)(\w+)([^>]*?)(/?)>", RegexOptions.IgnoreCase);
        private static readonly Regex Attr = new Regex(@"(\w+)\s*=\s*""([^""]*)""");

        public static bool IsMarkup(string s) => !string.IsNullOrEmpty(s) && Regex.IsMatch(s, @"<(font|b|i|u|br|div|span|p|a)\b[^>]*>", RegexOptions.IgnoreCase);

        private struct Run { public string Text; public Font Font; public Color Color; public bool Break; }

        /// <summary>Lays the runs out word by word in maxWidth (0: no limit; a div width wins); draws them when g is given with draw.</summary>
        public static Size Render(Graphics g, string text, Font baseFont, Color baseColor, Point origin, int maxWidth, bool draw)
        {
            var runs = Parse(text, baseFont, baseColor, ref maxWidth);
            int x = 0, y = 0, lineH = 0, w = 0;
            var flags = TextFormatFlags.NoPadding | TextFormatFlags.NoPrefix;
            foreach (var r in runs)
            {
                if (r.Break) { y += lineH == 0 ? baseFont.Height : lineH; x = 0; lineH = 0; continue; }
                foreach (var word in Regex.Split(r.Text, @"(?<=\s)"))
                {
                    if (word.Length == 0) continue;
                    var s = TextRenderer.MeasureText(g, word, r.Font, new Size(int.MaxValue, int.MaxValue), flags);
                    if (maxWidth > 0 && x > 0 && x + s.Width > maxWidth) { y += lineH; x = 0; lineH = 0; if (word.Trim().Length == 0) continue; }
                    if (draw && g != null) TextRenderer.DrawText(g, word, r.Font, new Point(origin.X + x, origin.Y + y), r.Color, flags);
                    x += s.Width; lineH = Math.Max(lineH, s.Height); w = Math.Max(w, x);
                }
            }
            var made = new HashSet<Font>();
            foreach (var r in runs) if (r.Font != null && !ReferenceEquals(r.Font, baseFont) && made.Add(r.Font)) r.Font.Dispose();
            return new Size(w, y + lineH);
        }

        private static List<Run> Parse(string text, Font baseFont, Color baseColor, ref int maxWidth)
        {
            var runs = new List<Run>();
            var fonts = new Stack<Font>(); var colors = new Stack<Color>();
            Font f = baseFont; Color c = baseColor;
            int pos = 0;
            foreach (Match m in Tag.Matches(text))
            {
                if (m.Index > pos) runs.Add(new Run { Text = Decode(text.Substring(pos, m.Index - pos)), Font = f, Color = c });
                pos = m.Index + m.Length;
                string name = m.Groups[2].Value.ToLowerInvariant(); bool close = m.Groups[1].Value == "/", selfClose = m.Groups[4].Value == "/";
                if (name == "br") { runs.Add(new Run { Break = true }); continue; }
                if (close)
                {
                    if ((name == "b" || name == "i" || name == "u" || name == "font") && fonts.Count > 0) { f = fonts.Pop(); c = colors.Pop(); }
                    else if (name == "div" || name == "p") runs.Add(new Run { Break = true });
                    continue;
                }
                var attrs = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
                foreach (Match a in Attr.Matches(m.Groups[3].Value)) attrs[a.Groups[1].Value] = a.Groups[2].Value;
                if (name == "div" || name == "p") { if (attrs.TryGetValue("width", out var wv) && int.TryParse(wv, out var wi)) maxWidth = wi; continue; }
                if (selfClose) continue;
                // Only b, i, u and font change the text style in this stub. Any other tag, such as
                // a or span, is dropped and its text drawn in the current style, whereas DotNetBar
                // draws a as a hyperlink that raises MarkupLinkClick.
                if (name == "b" || name == "i" || name == "u" || name == "font")
                {
                    fonts.Push(f); colors.Push(c);
                    var style = f.Style | (name == "b" ? FontStyle.Bold : name == "i" ? FontStyle.Italic : name == "u" ? FontStyle.Underline : 0);
                    float size = f.SizeInPoints; string face = f.FontFamily.Name;
                    if (attrs.TryGetValue("color", out var cv)) try { c = ColorTranslator.FromHtml(cv); } catch (Exception) { }
                    if (attrs.TryGetValue("size", out var sv))
                    {
                        sv = sv.TrimStart('=');
                        if (float.TryParse(sv, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out var sz)) size = sv.StartsWith("+") || sv.StartsWith("-") ? size + sz : sz;
                    }
                    if (attrs.TryGetValue("face", out var fv)) face = fv;
                    f = new Font(face, Math.Max(1f, size), style, GraphicsUnit.Point);
                }
            }
            if (pos < text.Length) runs.Add(new Run { Text = Decode(text.Substring(pos)), Font = f, Color = c });
            return runs;
        }

        private static string Decode(string s) => System.Net.WebUtility.HtmlDecode(s);
    }
}
