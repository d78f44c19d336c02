using System;
using System.Collections.Generic;
using Xunit;

namespace Prism.Licensing.Tests
{
    /// <summary>
    /// The collection helpers of this part and of 032, which share their names.
    /// </summary>
    public class CollectionsTests
    {
        // An exclusion list with a repeated value or a null filters, it does not throw.
        [Fact]
        public void NotInAcceptsRepeatedAndNullExclusions()
        {
            var source = new[] { "a", "b", null, "c" };
            var excluding = new[] { "b", "b", null };
            Assert.Equal(new[] { "a", "c" }, new List<string>(Prism.Licensing.Tool.Collections.NotIn(source, excluding)));
            Assert.Equal(new[] { "a", "c" }, new List<string>(Prism.Runtime.Base.Tools.Collections.NotIn(source, excluding)));
        }

        // Appending to an empty sequence, or past an empty middle one, keeps the later items
        // (032's copy; this part's copy of the enumerator is left out of its build).
        [Fact]
        public void AppendWithReadsPastEmptySources()
        {
            Assert.Equal(new[] { 1, 2, 3 }, new List<int>(new int[0].AppendWith(new[] { 1, 2 }, new int[0], new[] { 3 })));
        }
    }
}
