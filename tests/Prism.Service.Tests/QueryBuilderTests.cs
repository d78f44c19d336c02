/*
 * Tests for building queries from widgets and for reading chart query results. Widgets are created
 * on a fresh sheet, and their panels are filled through ServiceHost.Add with dimension JSON
 * resolved against the Sales source. IntelliQuery.Create then builds the query, and assertions
 * inspect its data source, row and column sections, and completion state. The last two tests feed
 * ChartQueryResult hand-made result data and check how it finds an item's values by caption.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LanveRel.InformationSharing.Documents;
using LanveRel.IntelliAppServices.Data.Panels.Items;
using LanveRel.IntelliAppServices.Query;
using Prism.Service.Widgets.Data;
using Prism.Libraries.QuestionComposition.Data;
using Xunit;

namespace Prism.Service.Tests
{
    public class QueryBuilderTests
    {
        /// <summary>
        /// The cast throws if IntelliQuery.Create returns some other query type.
        /// </summary>
        static Query Question(WidgetDocumentX widget)
        {
            return (Query)IntelliQuery.Create(widget).Query;
        }

        // The question 026's query manager runs for a widget: its fields on rows, its measures on columns.
        [Fact]
        public void PivotChartAndGenericBuildersPutFieldsOnRowsAndMeasuresOnColumns()
        {
            // Reading Sales starts the service and creates the data source before any document is
            // built.
            Assert.NotNull(ServiceHost.Sales);
            var sheet = new SheetDocument("Overview", new PrismDocument(new ServiceEnvironment()));
            var pivot = new PivotDocument("Pivot", sheet);
            // Each widget kind uses its own panel names: ROWS/MEASURES for the pivot, details/X
            // for the scatter, x/MEASURES for the chart, and "agg":"sum" makes Amount a measure.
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
                // Assert.Same requires the query to hold the very DataSource object of Sales, not
                // an equal copy.
                Assert.Same(ServiceHost.Sales.DataSource, question.DataSource);
                // Every one of the three queries has a single column section whose first slicer is
                // a measure.
                Assert.Equal(DimensionTypes.Measure, question.Columns.OfType<QuerySection>().Single().Slicers[0].Dimensionality.DimensionType);
            }
            // Each query's rows hold the widget's non-measure field, which for the scatter is
            // Product from its details panel.
            Assert.Equal("[Orders.Region]", Question(pivot).Rows.OfType<QuerySection>().Single().Slicers[0].Dimensionality.UniqueID);
            Assert.Equal("[Orders.Region]", Question(chart).Rows.OfType<QuerySection>().Single().Slicers[0].Dimensionality.UniqueID);
            Assert.Equal("[Orders.Product]", Question(scatter).Rows.OfType<QuerySection>().Single().Slicers[0].Dimensionality.UniqueID);
            // This closes the environment opened by the new PrismDocument.
            ServiceApp.Instance.CloseEnvironment(sheet.GetEnvironment());
        }

        // A built question whose rows have not come back is not a complete result.
        [Fact]
        public void ChartAndGenericQueriesAreNotCompletedBeforeTheirRows()
        {
            Assert.NotNull(ServiceHost.Sales);
            var sheet = new SheetDocument("Overview", new PrismDocument(new ServiceEnvironment()));
            var scatter = new ScatterChartDocument("Scatter", sheet);
            ServiceHost.Add(scatter, "details", "{\"dim\":\"[Orders.Product]\"}");
            var chart = new ChartDocument("Chart", sheet);
            ServiceHost.Add(chart, "x", "{\"dim\":\"[Orders.Region]\"}");

            foreach (var widget in new WidgetDocumentX[] { scatter, chart })
            {
                // The query is built but not completed, because no rows have come back for it.
                var query = IntelliQuery.Create(widget);
                Assert.NotNull(query.Query);
                Assert.False(query.IsCompleted);
            }
            ServiceApp.Instance.CloseEnvironment(sheet.GetEnvironment());
        }

        /// <summary>
        /// Builds a chart with Region on its x panel and returns the Region item, handing the chart
        /// back through the out parameter.
        /// </summary>
        static SetItem ChartRegion(out ChartDocument chart)
        {
            Assert.NotNull(ServiceHost.Sales);
            chart = new ChartDocument("Chart", new SheetDocument("Overview", new PrismDocument(new ServiceEnvironment())));
            ServiceHost.Add(chart, "x", "{\"dim\":\"[Orders.Region]\"}");
            return chart.Data.Panels["x"].Items.OfType<SetItem>().Single();
        }

        [Fact]
        public void ChartResultReadsTheItemsFieldOfAMixedPanel()
        {
            ChartDocument chart;
            var region = ChartRegion(out chart);
            // In a mixed panel the region caption is the second entry of "fields", so GetData
            // takes index 1 of each dataItems row: ["Widget","East"] gives "East".
            var result = new ChartQueryResult(chart.Data, ServiceHost.Json("{\"panels\":[{\"dataType\":\"mixed\",\"fields\":[\"Product\",\"" +
                region.Caption + "\"],\"dataItems\":[[\"Widget\",\"East\"]]}]}"));

            Assert.Equal(new object[] { "East" }, result.GetData(region));
        }

        [Fact]
        public void ChartResultFindsTheDatesItReturned()
        {
            ChartDocument chart;
            var region = ChartRegion(out chart);
            var day = new DateTime(2024, 5, 1);
            // This panel is matched by its "title" instead of by "fields", and its dataItems hold
            // a DateTime object directly.
            var panel = new System.Dynamic.obj();
            panel["title"] = region.Caption;
            panel["dataItems"] = new System.Dynamic.arr(new object[] { day });
            var data = new System.Dynamic.obj();
            data["panels"] = new System.Dynamic.arr(new object[] { panel });
            IEnumerable<object> found, missing;

            // IntersectWith returns true when the date is among the returned items, and the found
            // and missing outputs are not checked.
            Assert.True(new ChartQueryResult(chart.Data, data).IntersectWith(region, new object[] { day }, out found, out missing));
        }
    }
}
