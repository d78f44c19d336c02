using System.Drawing;
using LanveRel.InformationSharing.CanvasViews;
using LanveRel.InformationSourceManager.DataFormatting;
using Xunit;

namespace LanveRel.InformationSharing.Tests
{
    public class QuestionCompositionViewTests
    {
        // Job: a members list paints each member in the font of its data-bound style (ListMemberItem);
        // a style that names only a family, or only a text style, takes the rest from the list's font.
        [Fact]
        public void DataBoundFont_TakesMissingSizeAndFamilyFromListFont()
        {
            var listFont = new Font("DejaVu Sans", 11f);

            var family = new DataBoundStyle();
            family.SetValue(StyleProperties.FontFamilyNameProperty, "DejaVu Serif");
            var font = family.TryGetFont(listFont);
            Assert.Equal("DejaVu Serif", font.Name);
            Assert.Equal(11f, font.Size);

            var bold = new DataBoundStyle();
            bold.SetValue(StyleProperties.TextStyleProperty, TextStyle.Bold);
            font = bold.TryGetFont(listFont);
            Assert.Equal("DejaVu Sans", font.Name);
            Assert.Equal(11f, font.Size);
            Assert.True(font.Bold);
        }
    }
}
