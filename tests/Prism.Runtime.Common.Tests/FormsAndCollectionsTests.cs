/*
 * Tests two small types: ColorCollection.Replace changing only the named entry when two entries
 * share a colour, and DateFormatInfo.Clone keeping the caption built from its intervals and
 * formats.
 */
using System.Drawing;
using Prism.Runtime.Common.Collections;
using Prism.Runtime.Common.DateTime;
using Xunit;

namespace Prism.Runtime.Common.Tests
{
    public class KeyedCollectionTests
    {
        [Fact]
        public void ColorReplace_ChangesTheNamedSlot()
        {
            ColorCollection colors = new ColorCollection();
            colors.Add("first", Color.Red);
            // Both entries start as Red, so only the name can decide which one Replace changes.
            colors.Add("second", Color.Red);

            colors.Replace("second", Color.Blue);

            Assert.Equal(Color.Red, colors["first"]);
            Assert.Equal(Color.Blue, colors["second"]);
        }
    }

    public class DateFormatInfoTests
    {
        [Fact]
        public void Clone_KeepsTheCaption()
        {
            DateFormatInfo info = new DateFormatInfo(DateInterval.Year | DateInterval.Month,
                new string[] { "yyyy", "MM" }, new System.DateTime(2024, 5, 17));

            Assert.Equal("2024 05 ", ((DateFormatInfo)info.Clone()).FormatCaption);
        }
    }
}
