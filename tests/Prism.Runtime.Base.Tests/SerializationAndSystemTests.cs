/*
 * Checks small runtime helpers: JSON round trips of a null array item and of colour alpha under
 * SettingsV2, the dynamic getter on a JSON null, unique name generation, rejection of quarter Q5,
 * and list comparison with null items.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Dynamic;
using Newtonsoft.Json;
using Prism.Runtime.Base.Tools;
using Xunit;

namespace PrismRuntimeBaseTests
{
    public class SerializationAndSystemTests
    {
        [Fact]
        public void JsonRoundTrip_KeepsNullItemsAndColourAlpha()
        {
            Assert.Equal("[1,null,2]", obj.FromJson("[1,null,2]").ToJson());

            var half = Color.FromArgb(128, 10, 20, 30);
            // Comparing ToArgb checks alpha 128 along with the three colour channels after a
            // SettingsV2 round trip.
            Assert.Equal(half.ToArgb(), JsonConvert.DeserializeObject<Color>(JsonConvert.SerializeObject(half, JsonExtensions.SettingsV2), JsonExtensions.SettingsV2).ToArgb());
            Assert.Equal(0, JsonConvert.DeserializeObject<Color>(JsonConvert.SerializeObject(Color.Transparent, JsonExtensions.SettingsV2), JsonExtensions.SettingsV2).A);
        }

        [Fact]
        public void DynamicGet_OfANullValueGivesDefault()
        {
            dynamic layout = JsonExtensions.JsonToDynamic("{\"Index\":null}");
            // The JSON null for Index must come back as 0, which is default(int).
            Assert.Equal(0, dobject.Get<int>(layout, "Index"));
        }

        [Fact]
        public void GetUniqueUsingFormat_DoesNotReturnATakenName()
        {
            Assert.Equal("Col1", StringTools.GetUniqueUsingFormat("Col{0}", new[] { "Col" }));
        }

        [Fact]
        public void TryFromText_OutOfRangeQuarterReturnsFalse()
        {
            DateTime date;
            Assert.False(DateTimeConverter.TryFromText("Q5 2020", Culture.Invariant, null, out date));
        }

        [Fact]
        public void IsEqual_ComparesListsWithNullItems()
        {
            Assert.True(Collections.IsEqual(new List<object> { null, 1 }, new List<object> { null, 1 }));
            // The two arrays differ only in case, so this IsEqual must ignore case and still treat
            // matching nulls as equal.
            Assert.True(new string[] { null, "a" }.IsEqual(new string[] { null, "A" }));
        }
    }
}
