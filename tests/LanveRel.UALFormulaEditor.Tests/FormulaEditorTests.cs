using System;
using System.Collections;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using ActiproSoftware.SyntaxEditor;
using LanveRel.InformationSharing.Tests;
using Prism.Runtime.AES;
using Prism.Runtime.Common;
using Xunit;

namespace LanveRel.UALFormulaEditor.Tests
{
    public class FormulaEditorTests
    {
        static FormulaEditorTests()
        {
            ViewsTestApp.ExtraAssemblies = new[] { typeof(UALFormulaEditorPackage).Assembly };
        }

        static T Field<T>(object owner, string name) where T : class
        {
            return (T)owner.GetType().GetField(name, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(owner);
        }

        // Job: the formula editor opens by name (as 010's EditCalculation opens it) with the UAL language,
        // its constants table and its button images from its resources; it starts with no formula.
        [Fact]
        public void FormulaEditor_OpensByNameWithItsLanguageAndResources()
        {
            var env = ViewsTestApp.Start().CreateEnvironment(PrismEnvironmentType.Desktop);
            string language = null; Hashtable constants = null; Image apply = null; bool editorShown = true;
            ViewsTestViewHandler.DriverError = null;
            ViewsTestViewHandler.Driver = view =>
            {
                var editor = Field<UALTextBox>(view, "txtExpression");
                language = editor.Document.Language.Key;
                constants = editor.Constants;
                apply = Field<DevComponents.DotNetBar.ButtonItem>(view, "btnApply").Image;
                editorShown = editor.Visible;
                ((Control)view).FindForm().Close();
            };
            PrismDialogResultArgs closed = null;
            env.FrameManager.ShowFloatingView("LanveRel.UALFormulaEditor.FormulaEditorView", (v, r) => closed = r);
            Assert.Null(ViewsTestViewHandler.DriverError);

            Assert.IsType<FormulaEditorView>(ViewsTestViewHandler.LastShown);
            Assert.Equal("Formula Editor", ((FormulaEditorView)ViewsTestViewHandler.LastShown).Title);
            Assert.Equal("UAL", language);
            Assert.NotNull(constants);
            Assert.NotNull(apply);
            Assert.False(editorShown);
            Assert.NotNull(closed);
        }

        // Job: a new calculation in the repository - the data explorer's New... (AddCalculation) sends
        // the loaded formula editor a new calculation of the measures; a formula typed and applied is
        // built, named in the Apply Calculation box and stored in the metadata cache. An invalid
        // formula is refused: Apply asks for no name and the text stays for correcting.
        [Fact]
        public void FormulaEditor_AppliesATypedFormulaAsANewCalculation_RefusesAnInvalidOne()
        {
            var env = ViewsTestApp.Start().CreateEnvironment(PrismEnvironmentType.Desktop);
            Providers.Register();   // as 004 does at start
            var cloud = new LanveRel.InformationSourceManager.Abacus.Model.Cloud { Name = "Sales" + Guid.NewGuid().ToString("N") };
            var orders = new LanveRel.InformationSourceManager.Abacus.Model.Table(cloud, "Orders");
            orders.Columns.Add(new LanveRel.InformationSourceManager.Abacus.Model.Column(orders, LanveRel.InformationSourceManager.Abacus.Model.ColumnType.Base, "Amount", System.Data.SqlDbType.Decimal));
            cloud.Tables.Add(orders);
            var sales = LanveRel.InformationSourceManager.Documents.DataSourceDocument.CreateDatasource(cloud.Views.First());
            var measures = sales.DataSource.MeasureDimensions[0];
            bool named = false;

            // the editor as the desktop program's formula pane (004) holds it
            var view = new FormulaEditorView(env);
            env.RVT.AddView(view);
            using (var pane = new Form())
            {
                view.Dock = DockStyle.Fill;
                pane.Controls.Add(view);
                pane.Show();

                var calc = measures.CreateCalculatedMember("");
                calc.Tag = "0";
                var preview = (LanveRel.InformationSharing.Commands.PreviewUALExpressionCommand)env.CreateCommand("PreviewUALExpression");
                preview.IsRepositoryFormula = true;
                preview.IsNewFormula = true;
                preview.FocusMode = LanveRel.InformationSharing.Common.FormulaFocusMode.InEditMode;
                preview.Execute(calc);

                var editor = Field<UALTextBox>(view, "txtExpression");
                var apply = Field<DevComponents.DotNetBar.ButtonItem>(view, "btnApply");
                bool asked = false;
                ViewsTestViewHandler.Driver = rename => { asked = true; ((Control)rename).FindForm().Close(); };
                editor.Text = "(1 + 2";
                apply.RaiseClick();
                Assert.False(asked);
                Assert.Equal("(1 + 2", editor.Text);

                editor.Text = "1 + 2";
                ViewsTestViewHandler.DriverError = null;
                ViewsTestViewHandler.Driver = rename =>
                {
                    named = true;
                    Field<TextBox>(rename, "oCaptionBox").Text = "Three";
                    Field<Button>(rename, "oOkButton").PerformClick();
                };
                apply.RaiseClick();
                Assert.Null(ViewsTestViewHandler.DriverError);
            }

            Assert.True(named);
            var stored = LanveRel.InformationSourceManager.Cache.MetadataCache.Instance.GetWrappedCalculatedMeasures(measures);
            Assert.Equal(new[] { "Three" }, stored.Select(calculation => calculation.Caption).ToArray());
        }

        // Error marks of an invalid formula: the first error on a word is kept, later overlapping ones
        // are skipped, separate words get their own mark, and clearing removes the layer.
        [Fact]
        public void UALTextBox_MarksOneErrorPerWordAndClearsThem()
        {
            using (var box = new UALTextBox())
            {
                box.Text = "Sum([Sales] ,, [Units]";
                box.AddErrorIndicator(new TextRange(4, 11), "unknown member");
                box.AddErrorIndicator(new TextRange(5, 9), "second error on the same word");
                box.AddErrorIndicator(new TextRange(15, 22), "unknown member");

                var layer = box.Document.SpanIndicatorLayers["Syntax error"];
                Assert.Equal(2, layer.Count);
                Assert.Equal("unknown member", layer[0].Tag);
                Assert.Equal("unknown member", box.Document.SpanIndicatorLayers.GetIndicatorsForTextRange(new TextRange(6, 7), true)[0].Tag);

                box.ClearErrorIndicators();
                Assert.False(box.Document.SpanIndicatorLayers.Contains("Syntax error"));
            }
        }

        // A caption already bound in the formula to another element: the element is bound under a
        // new key, and the text returned for the formula names that key.
        [Fact]
        public void UALTextBox_AddMetaData_ReturnsTheKeyTheElementIsBoundUnder()
        {
            ViewsTestApp.Start().CreateEnvironment(PrismEnvironmentType.Desktop);
            Providers.Register();
            var cloud = new LanveRel.InformationSourceManager.Abacus.Model.Cloud { Name = "Sales" + Guid.NewGuid().ToString("N") };
            var orders = new LanveRel.InformationSourceManager.Abacus.Model.Table(cloud, "Orders");
            orders.Columns.Add(new LanveRel.InformationSourceManager.Abacus.Model.Column(orders, LanveRel.InformationSourceManager.Abacus.Model.ColumnType.Base, "Amount", System.Data.SqlDbType.Decimal));
            cloud.Tables.Add(orders);
            var measures = LanveRel.InformationSourceManager.Documents.DataSourceDocument.CreateDatasource(cloud.Views.First()).DataSource.MeasureDimensions[0];
            var dimension = (Prism.Libraries.QuestionComposition.Data.IMetadataElement)measures;
            var formula = new Prism.Libraries.QuestionComposition.Data.Calculations.CalculationFormula(measures, "", null);
            formula.BoundObjects.Add("[" + dimension.Caption + "]", measures.Levels[0]);

            using (var box = new UALTextBox())
            {
                string text = box.AddMetaData(new System.Collections.Generic.List<Prism.Libraries.QuestionComposition.Data.IMetadataElement> { dimension }, formula);
                Assert.Equal("[" + dimension.Caption + " dimension]", text);
                Assert.Same(dimension, formula.BoundObjects[text]);
            }
        }
    }
}
