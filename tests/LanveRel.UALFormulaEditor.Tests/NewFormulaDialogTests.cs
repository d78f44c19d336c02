using System;
using System.Linq;
using System.Windows.Forms;
using LanveRel.InformationSharing.Common;
using LanveRel.InformationSharing.Tests;
using Prism.Runtime.AES;
using Prism.Runtime.Common;
using Xunit;

namespace LanveRel.UALFormulaEditor.Tests
{
    // The data providers, registered once for the test process as the desktop program (004) does at start.
    static class Providers
    {
        static bool _registered;

        internal static void Register()
        {
            if (_registered) return;
            _registered = true;
            LanveRel.InformationSourceManager.ProvidersService.RegisterProviders();
        }
    }

    public class NewFormulaDialogTests
    {
        static NewFormulaDialogTests()
        {
            ViewsTestApp.ExtraAssemblies = new[] { typeof(UALFormulaEditorPackage).Assembly };
        }

        static T Field<T>(object owner, string name) where T : class
        {
            return (T)owner.GetType().GetField(name, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(owner);
        }

        // Job: a formula put into the repository - the new-formula dialog opens by name with a formula
        // and NewFormulaMode.Repository (as 010's AddFormulaIntoRepository opens it, and stores the
        // formula when the dialog answers OK). An invalid formula is refused: the dialog stays open;
        // a valid one closes it with OK.
        [Fact]
        public void NewFormulaDialog_OkChecksTheFormula_RefusesAnInvalidOne()
        {
            var env = ViewsTestApp.Start().CreateEnvironment(PrismEnvironmentType.Desktop);
            Providers.Register();
            var cloud = new LanveRel.InformationSourceManager.Abacus.Model.Cloud { Name = "Sales" + Guid.NewGuid().ToString("N") };
            var orders = new LanveRel.InformationSourceManager.Abacus.Model.Table(cloud, "Orders");
            orders.Columns.Add(new LanveRel.InformationSourceManager.Abacus.Model.Column(orders, LanveRel.InformationSourceManager.Abacus.Model.ColumnType.Base, "Amount", System.Data.SqlDbType.Decimal));
            cloud.Tables.Add(orders);
            var sales = LanveRel.InformationSourceManager.Documents.DataSourceDocument.CreateDatasource(cloud.Views.First());
            var measures = sales.DataSource.MeasureDimensions[0];
            var formula = measures.CreateCalculatedMember("");
            formula.Tag = "0";

            bool stayedOpen = false;
            ViewsTestViewHandler.DriverError = null;
            ViewsTestViewHandler.Driver = dialog =>
            {
                var editor = Field<UALTextBox>(Field<FormulaEditorView>(dialog, "_editor"), "txtExpression");
                var ok = Field<Button>(dialog, "_ok");
                editor.Text = "(1 + 2";
                ok.PerformClick();
                stayedOpen = ((Control)dialog).FindForm().Visible;

                editor.Text = "1 + 2";
                ok.PerformClick();
            };
            var result = env.FrameManager.ShowFloatingModal("LanveRel.UALFormulaEditor.Dialogs.NewFormulaDialog", new object[] { formula, NewFormulaMode.Repository });
            Assert.Null(ViewsTestViewHandler.DriverError);

            Assert.True(stayedOpen);
            Assert.Equal(DialogResult.OK, result.DialogResult);
        }
    }
}
