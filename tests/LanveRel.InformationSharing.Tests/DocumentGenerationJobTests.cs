using System;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using LanveRel.InformationSharing.Documents;
using LanveRel.InformationSharing.Serialization;
using LanveRel.InformationSharing.Tools.DocumentGeneration;
using Prism.Runtime.AES.Documents;
using Xunit;

namespace LanveRel.InformationSharing.Tests
{
    public class DocumentGenerationJobTests
    {
        // The combo and the indicators, registered as the desktop program's HierarchyManifest (004) does.
        internal static void RegisterWidgets()
        {
            if (HierarchyFactory.GetManifest(typeof(MembersComboBoxDocument)) == null)
            {
                var combo = new LmntManifest(typeof(MembersComboBoxDocument), typeof(SheetDocument), typeof(MembersComboBoxDocumentWriter), typeof(MembersComboBoxDocumentReader), "ComboBoxDocument", da: true);
                combo.AddAppearance(new LmntVisualManifest(typeof(CanvasViews.Sheet.MembersComboBoxView), 0, "Members Picker", new Size(200, 26)));
                HierarchyFactory.Register(combo);
            }
            if (HierarchyFactory.GetManifest(typeof(IndicatorDocument)) == null)
            {
                var indicator = new LmntManifest(typeof(IndicatorDocument), typeof(SheetDocument), typeof(IndicatorDocumentWriter), typeof(IndicatorDocumentReader), "IndicatorDocument", da: true);
                indicator.AddAppearance(new LmntVisualManifest(typeof(Views.IndicatorView), 0, "Round Scale", new Size(176, 201)));
                indicator.AddAppearance(new LmntVisualManifest(typeof(Views.IndicatorView), 3, "Round Numeric", new Size(152, 177)));
                indicator.AddAppearance(new LmntVisualManifest(typeof(Views.IndicatorView), 1, "Scale", new Size(200, 70)));
                indicator.AddAppearance(new LmntVisualManifest(typeof(Views.IndicatorView), 6, "Numeric", new Size(184, 64)));
                indicator.AddAppearance(new LmntVisualManifest(typeof(Views.IndicatorView), 5, "Light", new Size(100, 125)));
                indicator.AddAppearance(new LmntVisualManifest(typeof(Views.IndicatorView), 4, "Traffic Light", new Size(48, 169)));
                HierarchyFactory.Register(indicator);
            }
        }

        // Job: Generate Document of the data view's data-source menu (its internal group) adds the
        // template's sheet to the active dashboard: a combo bound to a dimension, a pivot and three
        // indicators bound to measures of the CSV source.
        [Fact]
        public void Generate_OnCsvSource_AddsComboPivotAndIndicators()
        {
            var app = SharingApp.Start();
            app.Run(() =>
            {
                RegisterWidgets();
                var doc = ViewJobTests.NewDashboard(app);
                var env = doc.GetEnvironment();
                // its window is the active one (the desktop program's window activation sets this)
                app.ActiveEnvironment = env;
                var dsd = DataJobTests.ImportCsv(env, "Region,Product,Channel,Year,Month,Day,Amount,Units\nEast,Widget,Web,2020,Jan,1,10,1\nWest,Gadget,Shop,2021,Feb,2,7,2\n");
                // (the pane is hidden, not disposed, at the end: the data view stays registered with
                // its environment, as the desktop program's taskpane does, and the messages reach it)
                var pane = new Form();
                var data = new Views.MetaDataView.DataView(env);
                env.RVT.AddView(data);
                data.Dock = DockStyle.Fill;
                pane.Controls.Add(data);
                pane.Show();
                data.ActivateDataSource(dsd);
                var menu = data.DataSourceCombo.Menu;
                menu.GetType().GetMethod("Exe_GenerateDocument", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(menu, new object[] { null, EventArgs.Empty });
                pane.Hide();

                // the template's sheet, added after the dashboard's own
                var sheet = doc.Children.Cast<IDocument>().Last();
                Assert.Equal("Dashboard", sheet.Title);
                var widgets = sheet.Children.Cast<IDocument>().ToArray();
                var combo = widgets.OfType<MembersComboBoxDocument>().Single();
                Assert.NotNull(combo.Set);
                Assert.Equal(dsd.DID, combo.DataSourceDID);
                Assert.NotEmpty(widgets.OfType<PivotDocument>().Single().Panels.SelectMany(p => p.Sets.Cast<object>()));
                var indicators = widgets.OfType<IndicatorDocument>().ToArray();
                Assert.Equal(3, indicators.Length);
                Assert.All(indicators, i => Assert.NotNull(i.Set));
            });
        }
    }
}
