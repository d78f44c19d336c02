using System;
using System.Windows.Forms;
using LanveRel.InformationSharing.Documents;
using LanveRel.InformationSharing.ViewModels.DataFormatting;
using LanveRel.InformationSharing.ViewModels.DatasourceReplacement;
using LanveRel.InformationSourceManager.DataFormatting;
using LanveRel.InformationSourceManager.Expressions;
using Prism.Runtime.Base;
using Xunit;
using static LanveRel.InformationSharing.Tests.ViewsTests;

namespace LanveRel.InformationSharing.Tests
{
    public class ViewModelTests
    {
        // Job: conditional formatting - a new condition, whose expression has no evaluator yet,
        // opens in the condition editor with an empty expression.
        [Fact]
        public void ConditionEditor_OpensAConditionWithAnEmptyExpression()
        {
            var vm = new ConditionVM(new Condition { Expression = new UalExpression() });

            Assert.Equal(string.Empty, vm.UalExpressionViewModel.Expression);
        }

        // Job: format cells - a font size the user changes and then sets back to its default, as
        // the style groups give it, is not an update to write into the style bag.
        [Fact]
        public void FormatCells_FontSizeSetBackToItsDefault_IsNotUpdated()
        {
            var vm = new FontSizePropertyVM(StyleProperties.FontSizeProperty);
            vm.DefaultValue = StyleProperties.FontSizeProperty.Metadata.DefaultValue;
            vm.Value = 12f;
            Assert.True(vm.IsUpdated);
            vm.Value = 9.5f;
            Assert.False(vm.IsUpdated);
        }

        // Job: replace data sources - the backup and remove-original choices are kept in the
        // resource store, and the next replacement dialog opens with them.
        [Fact]
        public void DatasourceReplacement_OpensWithTheStoredChoices()
        {
            var app = SharingApp.Start();
            app.Run(() =>
            {
                var doc = ViewJobTests.NewDashboard(app);
                var first = new DatasourceReplacementViewModel(doc);
                bool chosen = !first.RemoveOriginal;
                first.RemoveOriginal = chosen;
                WaitUntilStored(chosen);

                var next = new DatasourceReplacementViewModel(doc);
                Assert.Equal(chosen, next.RemoveOriginal);

                // The store is left with the choice it held before.
                next.RemoveOriginal = !chosen;
                WaitUntilStored(!chosen);
            });
        }

        // The choice is written on a worker thread.
        static void WaitUntilStored(bool removeOriginal)
        {
            var until = DateTime.Now.AddSeconds(10);
            while (DateTime.Now < until)
            {
                var stored = ResourcesService.ReadDocument("datasourceReplacement");
                var att = stored == null ? null : stored.Root.Attribute("_removeOriginalDatasource");
                if (att != null && att.Value.ToLowerInvariant() == removeOriginal.ToString().ToLowerInvariant())
                    return;
                System.Threading.Thread.Sleep(50);
            }
        }

        // Job: indicator preferences - on the Threshold tab the user types a start of 50 and then
        // an end of 20; the start moves below the new end, and OK stores that scale on the gauge.
        [Fact]
        public void IndicatorEditor_EndBelowStartMovesTheStartBelowIt()
        {
            var app = SharingApp.Start();
            app.Run(() =>
            {
                Prism.Runtime.Base.Exceptions.ExceptionHandler.IsHandlingExceptions = false;
                DocumentGenerationJobTests.RegisterWidgets();
                var indicator = Dashboards.AddWidget<IndicatorDocument>((SheetDocument)ViewJobTests.NewDashboard(app).Children[0], 0);
                string start = null;
                Drive(view =>
                {
                    var main = Find<Control>(view, "oIndicatorMainControl");
                    var threshold = Find<Control>(main, "oIndicatorThreshold");
                    Find<ComboBox>(threshold, "StartNumericUpDown").Text = "50";
                    Find<ComboBox>(threshold, "EndNumericUpDown").Text = "20";
                    start = Find<ComboBox>(threshold, "StartNumericUpDown").Text;
                    Find<Button>(main, "oOkButton").PerformClick();
                });
                SharingApp.Execute(indicator.CreateContextCommand("EditIndicatorData"));
                Check();
                Assert.True(float.Parse(start) < 20f);
                Assert.Equal(float.Parse(start), indicator.IndicatorElement.MinScale);
                Assert.Equal(20f, indicator.IndicatorElement.MaxScale);
            });
        }
    }
}
