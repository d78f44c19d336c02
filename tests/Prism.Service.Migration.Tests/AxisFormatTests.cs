using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using Dundas.Charting.WinControl;
using Xunit;

namespace Prism.Service.Migration.Tests
{
    public class AxisFormatTests
    {
        // Job: chart migration - an axis label format ("N2", "C0", "P1") becomes the web chart's
        // number format: the style code in lower case and the decimal places.
        [Fact]
        public void AxisFormatCodesBecomeWebNumberStyles()
        {
            MethodInfo convert = typeof(ChartFormattingMapper).GetMethod("ConvertAxisFormat", BindingFlags.Static | BindingFlags.NonPublic);
            foreach (var format in new[] { new[] { "N2", "n", "2" }, new[] { "C0", "c", "0" }, new[] { "P1", "p", "1" } })
            {
                var axis = new Axis();
                axis.LabelStyle.Format = format[0];

                var result = (IDictionary<string, object>)convert.Invoke(null, new object[] { null, axis });

                Assert.Equal(format[1], result["numberStyle"]);
                Assert.Equal(int.Parse(format[2]), result["decimalPlaces"]);
            }
        }

        // A bare code has no digits and takes the culture's default places, as the desktop chart
        // shows it.
        [Fact]
        public void BareAxisFormatCodeTakesCultureDecimalPlaces()
        {
            MethodInfo convert = typeof(ChartFormattingMapper).GetMethod("ConvertAxisFormat", BindingFlags.Static | BindingFlags.NonPublic);
            var axis = new Axis();
            axis.LabelStyle.Format = "C";

            var result = (IDictionary<string, object>)convert.Invoke(null, new object[] { null, axis });

            Assert.Equal("c", result["numberStyle"]);
            Assert.Equal(CultureInfo.CurrentCulture.NumberFormat.CurrencyDecimalDigits, result["decimalPlaces"]);
        }

        // Job: chart migration - a series label format becomes the web data label format.
        [Fact]
        public void RotatedSeriesLabelsKeepTheirAngle()
        {
            MethodInfo convert = typeof(ChartFormattingMapper).GetMethod("ConvertChartSeriesDataLabel", BindingFlags.Static | BindingFlags.NonPublic);
            var series = new Series("Sales") { ShowLabelAsValue = true, LabelFormat = "#VAL{N1}", FontAngle = 45 };

            var result = (IDictionary<string, object>)convert.Invoke(null, new object[] { series, null });

            Assert.Equal(true, result["dataLabels"]);
            Assert.Equal(45, result["rotation"]);
        }

        [Fact]
        public void CurrencyLabelWithAxisLabelSuffixBecomesCurrencyFormat()
        {
            MethodInfo convert = typeof(ChartFormattingMapper).GetMethod("ConvertDataLabelFormat", BindingFlags.Static | BindingFlags.NonPublic);
            var series = new Series("Sales") { LabelFormat = "#VAL{C2}#AXISLABEL" };

            var result = (IDictionary<string, object>)convert.Invoke(null, new object[] { series, null });

            Assert.Equal("currency", result["numberStyle"]);
            Assert.Equal(2, result["decimalPlaces"]);
        }
    }
}
