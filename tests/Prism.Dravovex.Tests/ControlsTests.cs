/*
 * Checks that `ConditionalConverter` walks its `IfEqual` chain: 1 matches the first link, 2 falls
 * through `ElseIf` to the second, and 3 matches neither and yields null.
 */
using Xunit;

namespace Prism.Dravovex.Tests
{
    // Value converter that picks a result through an If chain (ConditionalConverter, IfEqual).
    public class ConditionalValues
    {
        [Fact]
        public void BoundValuePicksTheMatchingBranch()
        {
            var converter = new ConditionalConverter
            {
                If = new IfEqual { ExpectedValue = 1, Result = "one", ElseIf = new IfEqual { ExpectedValue = 2, Result = "two" } }
            };

            Assert.Equal("one", converter.Convert(1, typeof(object), null, null));
            Assert.Equal("two", converter.Convert(2, typeof(object), null, null));
            Assert.Null(converter.Convert(3, typeof(object), null, null));
        }
    }
}
