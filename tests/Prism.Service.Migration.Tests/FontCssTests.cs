/*
 * Tests the Font.ApplyToStyle extension, which writes a font into a CSS-like style dictionary.
 */
using System.Collections.Generic;
using System.Drawing;
using Xunit;

namespace Prism.Service.Migration.Tests
{
    public class FontCssTests
    {
        [Fact]
        public void FontBecomesCssStyleKeys()
        {
            using (var font = new Font(FontFamily.GenericSansSerif, 9.75f, FontStyle.Bold | FontStyle.Underline))
            {
                var style = new Dictionary<string, object>();
                // It fills and returns the same dictionary. The size becomes points with a "pt"
                // suffix, and bold and underline become CSS values. The font is not italic, so no
                // "font-style" key is written.
                object result = font.ApplyToStyle(style);

                Assert.Same(style, result);
                Assert.Equal(font.Name, style["fontFamily"]);
                Assert.Equal("9.75pt", style["fontSize"]);
                Assert.Equal("bold", style["font-weight"]);
                Assert.Equal("underline", style["text-decoration"]);
                Assert.False(style.ContainsKey("font-style"));
            }
        }

        [Fact]
        public void NullFontLeavesStyleUntouched()
        {
            var style = new Dictionary<string, object>();
            // Calling the extension on a null font is allowed and returns the dictionary
            // unchanged.
            Assert.Same(style, ((Font)null).ApplyToStyle(style));
            Assert.Empty(style);
        }
    }
}
