using System;
using System.Threading;
using LanveRel.IntelliAppServices.Parameters;
using Prism.Libraries.QuestionComposition.Data.DynamicUal;
using Prism.Libraries.QuestionComposition.Tools.Collections;
using Xunit;
using Environment = Prism.Runtime.AES.Host.Environment;

namespace LanveRel.IntelliAppServices.Tests
{
    // Values stored as DIDs, time labels, and the clones of panels and menu items keep what their source holds.
    public class QueryAndMenuTests
    {
        [Fact]
        public void DataSourceAndPanelValuesAcceptTheirStoredDid()
        {
            var env = new Environment(new SynchronizationContext(), Thread.CurrentThread);
            var ds = new IntelliValue(env, IntelliValueType.Datasource, "ds-1");

            Assert.Equal("ds-1", ds.Value);
            Assert.Equal("ds-1", ds.Clone().Value);
            Assert.Equal("panel-1", new IntelliValue(env, IntelliValueType.IAnalyticalPanel, "panel-1").Value);
        }

        [Fact]
        public void HourLabelsTellAfternoonFromMorning()
        {
            Assert.NotEqual(new DateTime(2020, 1, 1, 3, 0, 0).ToString(DateTimeFormats.hours), new DateTime(2020, 1, 1, 15, 0, 0).ToString(DateTimeFormats.hours));
            Assert.NotEqual(new DateTime(2020, 1, 1, 3, 30, 0).ToString(DateTimeFormats.minutes), new DateTime(2020, 1, 1, 15, 30, 0).ToString(DateTimeFormats.minutes));
        }

        [Fact]
        public void PanelCloneKeepsWhatThePanelAccepts()
        {
            var panel = new WidgetPanel(PanelType.Rows) { CanBeEmpty = false, AcceptOnlyTextual = true, IsSingleDimension = true };
            var clone = (WidgetPanel)panel.Clone();

            Assert.False(clone.CanBeEmpty);
            Assert.True(clone.AcceptOnlyTextual);
            Assert.True(clone.IsSingleDimension);
        }

        [Fact]
        public void MenuItemCloneKeepsItsDimensions()
        {
            var dims = new DimensionDictionary();
            var item = new IntelliMenuItem("Sales", "prm") { Dimensions = dims };

            Assert.Same(dims, ((IntelliMenuItem)item.Clone()).Dimensions);
        }
    }
}
