/*
 * Checks QueryToolset's tag extensions. The drill scope tag marks only the slicer it was set on,
 * and the high-level tag is neither present on a static number nor accepted by it.
 */
using System;
using LanveRel.IntelliAppServices.Data;
using Prism.Libraries.QuestionComposition.Data;
using Prism.Libraries.QuestionComposition.Data.Slicers;
using Xunit;

namespace LanveRel.IntelliAppServices.Tests
{
    // Query builders: QueryToolset tags the slicers a drill adds to the scope and the high-level query elements.
    public class QueryToolsetTests
    {
        [Fact]
        public void DrillScopeTagMarksOnlyTheTaggedSlicer()
        {
            ISlicer drilled = new MemberSlicer();
            ISlicer plain = new MemberSlicer();

            // SetDrillScope returns the slicer it was called on, so it can be chained.
            // IsDrillScope on null returns false instead of throwing.
            Assert.Same(drilled, drilled.SetDrillScope());

            Assert.True(drilled.IsDrillScope());
            Assert.False(plain.IsDrillScope());
            Assert.False(((ISlicer)null).IsDrillScope());
        }

        [Fact]
        public void OnlyMembersCanBeHighLevel()
        {
            // The double 5.0 converts implicitly to a StaticNumber.
            StaticNumber number = 5.0;

            Assert.False(number.IsHighLevel());
            Assert.Throws<NotImplementedException>(() => number.SetHighLevel());
        }
    }
}
