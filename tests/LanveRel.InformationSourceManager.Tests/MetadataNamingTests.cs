using LanveRel.InformationSourceManager.Abacus;
using LanveRel.InformationSourceManager.Tools;
using Prism.Libraries.QuestionComposition.Data;
using Xunit;

namespace LanveRel.InformationSourceManager.Tests
{
    public class MetadataNamingTests
    {
        // Job: building data source metadata from a schema names each measure aggregation.
        [Fact]
        public void MeasureAliases_ByAggregation()
        {
            Assert.Equal("Count Price (duplicates)", DatasourceTools.GetAliasMeasureName("Price", AggregationTypes.CountDuplicates));
            Assert.Equal("Count Price", DatasourceTools.GetAliasMeasureName("Price", AggregationTypes.Count));
            Assert.Equal("Avg Price", DatasourceTools.GetAliasMeasureName("Price", AggregationTypes.Avg));
        }

        // Job: calculated-member factory - ids are data source, dimension and caption.
        [Fact]
        public void CalculatedMemberIds()
        {
            Assert.Equal("ds1.Measures.Avg Price", CMTools.GetUniqueId("Avg Price", "Measures", "ds1"));
            Assert.Throws<Prism.Runtime.Base.Exceptions.PrismNullArgumentException>(() => CMTools.GetUniqueId("", "Measures", "ds1"));
        }
    }
}
