using System.Linq;
using LanveRel.InformationSourceManager.DataFormatting;
using Prism.Runtime.Base.ObjectModel;
using Xunit;

namespace LanveRel.InformationSourceManager.Tests
{
    public class DataBoundStyleTests
    {
        class Owner
        {
            public static readonly StyleProperty SizeProperty =
                StyleProperty.Register("Size", typeof(int), typeof(Owner), new StylePropertyMetadata("Size", "Layout", "Size", 4));
            public static readonly StyleProperty NameProperty =
                StyleProperty.Register("Name", typeof(string), typeof(Owner), new StylePropertyMetadata("Name", "Text", "Name", null));
            public static readonly StyleProperty LookProperty =
                StyleProperty.Register("Look", typeof(TextStyle), typeof(Owner), new StylePropertyMetadata("Look", "Text", "Look", TextStyle.Regular));
        }

        // Job: a data-bound style keeps the style values set on a cell and travels as XML
        // (grid ranges save it with GetXml and read it back with XmlAble.Create).
        [Fact]
        public void SetValues_SurviveXmlRoundTrip()
        {
            var style = new DataBoundStyle();
            style.SetValue(Owner.SizeProperty, 12);
            Assert.Equal(1, style.Count);
            Assert.True(style.HasAny(Owner.NameProperty, Owner.SizeProperty));
            Assert.False(style.HasAny(Owner.NameProperty));

            var copy = (DataBoundStyle)XmlAble.Create(style.GetXml(), true);
            Assert.Equal(1, copy.Count);
            Assert.Equal(12, copy.Single().Value);
            Assert.Same(Owner.SizeProperty, copy.Single().Property);
        }

        // Job: an enum style value (a data-bound text style) is written by its names and read back.
        [Fact]
        public void TextStyle_IsWrittenByName()
        {
            var style = new DataBoundStyle();
            style.SetValue(Owner.LookProperty, TextStyle.Bold | TextStyle.Italic);

            var xml = style.GetXml();
            Assert.Equal("Bold, Italic", (string)xml.Descendants().Single(e => e.Attribute("Value") != null).Attribute("Value"));
            var copy = (DataBoundStyle)XmlAble.Create(xml, true);
            Assert.Equal(TextStyle.Bold | TextStyle.Italic, copy.Single().Value);
        }
    }
}
