/*
 * Checks the extension methods that convert aggregation types and time level types between UAL and
 * the dynamic (JAQL) names. It also checks the member object built by the dynamic factory.
 */
using System.Dynamic;
using Prism.Libraries.QuestionComposition.Data;
using Prism.Libraries.QuestionComposition.Data.DynamicUal;
using Xunit;

namespace LanveRel.IntelliAppServices.Tests
{
    // Dynamic UAL (JAQL): aggregations and time levels are written with the dynamic names and read back.
    public class DynamicUalTests
    {
        [Fact]
        public void AggregationsRoundTripAndUnknownOnesGoOutAsSum()
        {
            Assert.Equal(aggtypes.avg, AggregationTypes.Avg.ToDynamic());
            Assert.Equal(aggtypes.countduplicates, AggregationTypes.CountDuplicates.ToDynamic());
            Assert.Equal(AggregationTypes.Count, aggtypes.count.ToUal());
            Assert.Equal(AggregationTypes.CountDuplicates, aggtypes.countduplicates.ToUal());

            // None has no dynamic name of its own and goes out as sum.
            Assert.Equal(aggtypes.sum, AggregationTypes.None.ToDynamic());
        }

        [Fact]
        public void WeeksReadBackAsWeekOfYearButWeekOfYearIsNotReadBack()
        {
            Assert.Equal(leveltypes.months, LevelTypes.Time_Months.ToDynamic());
            Assert.Equal(LevelTypes.Time_Months, leveltypes.months.ToUal());

            // Weeks do not round-trip. The weeks name reads as Time_Weeks, Time_Weeks is written
            // as weekOfYear, and weekOfYear reads back as Undetermined.
            Assert.Equal(LevelTypes.Time_Weeks, leveltypes.weeks.ToUal());
            Assert.Equal(leveltypes.weekOfYear, LevelTypes.Time_Weeks.ToDynamic());
            Assert.Equal(LevelTypes.Undetermined, leveltypes.weekOfYear.ToUal());
        }

        [Fact]
        public void MemberKeepsItsCaptionAsTextAndValueAndTheTypedValueAsData()
        {
            // The caption fills both text and value, while the double 42.5 is kept as a number
            // under data.
            obj member = DynamicUalFactory.CreateDynamicMember("Q1 2020", 42.5, false);

            Assert.Equal("Q1 2020", member["text"]);
            Assert.Equal("Q1 2020", member["value"]);
            Assert.Equal(42.5, member["data"]);
        }
    }
}
