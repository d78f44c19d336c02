using System.Linq;
using LanveRel.InformationSharing.Documents;
using LanveRel.IntelliAppServices.Query;
using Prism.Libraries.QuestionComposition.Data;
using Xunit;

namespace Prism.Service.Tests
{
    public class QueryBuilderTests
    {
        static Query Question(WidgetDocumentX widget)
        {
            return (Query)IntelliQuery.Create(widget).Query;
        }

        // The question 026's query manager runs for a widget: its fields on rows, its measures on columns.
        [Fact]
        public void PivotChartAndGenericBuildersPutFieldsOnRowsAndMeasuresOnColumns()
        {
            Assert.NotNull(ServiceHost.Sales);
            var sheet = new SheetDocument("Overview", new PrismDocument(new ServiceEnvironment()));
            var pivot = new PivotDocument("Pivot", sheet);
            ServiceHost.Add(pivot, "ROWS", "{\"dim\":\"[Orders.Region]\"}");
            ServiceHost.Add(pivot, "MEASURES", "{\"dim\":\"[Orders.Amount]\",\"agg\":\"sum\"}");
            var scatter = new ScatterChartDocument("Scatter", sheet);
            ServiceHost.Add(scatter, "details", "{\"dim\":\"[Orders.Product]\"}");
            ServiceHost.Add(scatter, "X", "{\"dim\":\"[Orders.Amount]\",\"agg\":\"sum\"}");
            var chart = new ChartDocument("Chart", sheet);
            ServiceHost.Add(chart, "x", "{\"dim\":\"[Orders.Region]\"}");
            ServiceHost.Add(chart, "MEASURES", "{\"dim\":\"[Orders.Amount]\",\"agg\":\"sum\"}");

            foreach (var widget in new WidgetDocumentX[] { pivot, scatter, chart })
            {
                Query question = Question(widget);
                Assert.Same(ServiceHost.Sales.DataSource, question.DataSource);
                Assert.Equal(DimensionTypes.Measure, question.Columns.OfType<QuerySection>().Single().Slicers[0].Dimensionality.DimensionType);
            }
            Assert.Equal("[Orders.Region]", Question(pivot).Rows.OfType<QuerySection>().Single().Slicers[0].Dimensionality.UniqueID);
            Assert.Equal("[Orders.Region]", Question(chart).Rows.OfType<QuerySection>().Single().Slicers[0].Dimensionality.UniqueID);
            Assert.Equal("[Orders.Product]", Question(scatter).Rows.OfType<QuerySection>().Single().Slicers[0].Dimensionality.UniqueID);
            ServiceApp.Instance.CloseEnvironment(sheet.GetEnvironment());
        }
    }
}
