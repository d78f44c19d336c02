using System;
using System.Collections;
using System.Drawing;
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
    }
}
