/*
 * Checks how IntelliValue stores a value for each value type. Numbers are converted, a value of
 * the wrong kind throws, null text becomes empty, and text ids are kept for widget, data source
 * and panel types. Every value shares one Environment built on the test thread.
 */
using System.Threading;
using LanveRel.IntelliAppServices.Parameters;
using Xunit;
using Environment = Prism.Runtime.AES.Host.Environment;

namespace LanveRel.IntelliAppServices.Tests
{
    // Parameters and values: an IntelliValue keeps a value only in the form its value type takes.
    public class IntelliValueTests
    {
        private static readonly Environment Env = new Environment(new SynchronizationContext(), Thread.CurrentThread);

        [Fact]
        public void NumbersAreConvertedToTheValueType()
        {
            // For Integer, 3.9 becomes 3, so the conversion truncates rather than rounds. For
            // Double, the int 5 becomes 5.0.
            Assert.Equal(3, new IntelliValue(Env, IntelliValueType.Integer, 3.9).Value);
            Assert.Equal(5.0, new IntelliValue(Env, IntelliValueType.Double, 5).Value);
        }

        [Fact]
        public void MismatchingValuesAreRefusedAndNullTextBecomesEmpty()
        {
            // Boolean does not parse text, so the string "true" is refused.
            Assert.Throws<IntelliValueNotSupportedException>(() => new IntelliValue(Env, IntelliValueType.Boolean, "true"));
            Assert.Equal(string.Empty, new IntelliValue(Env, IntelliValueType.String, null).Value);
            Assert.Equal("widget-7", new IntelliValue(Env, IntelliValueType.IWidget, "widget-7").Value);
        }

        [Fact]
        public void DataSourceAndPanelValuesAcceptTheirStoredDid()
        {
            var ds = new IntelliValue(Env, IntelliValueType.Datasource, "ds-1");

            Assert.Equal("ds-1", ds.Value);
            Assert.Equal("ds-1", ds.Clone().Value);
            Assert.Equal("panel-1", new IntelliValue(Env, IntelliValueType.IAnalyticalPanel, "panel-1").Value);
        }
    }
}
