using System.Drawing;
using System.Linq;
using LanveRel.InformationSharing.CanvasViews.Sheet;
using LanveRel.InformationSharing.Commands;
using LanveRel.InformationSharing.Documents;
using LanveRel.InformationSharing.Documents.Widgets;
using LanveRel.InformationSharing.Serialization;
using LanveRel.InformationSourceManager.Documents;
using LanveRel.IntelliAppServices;
using LanveRel.IntelliAppServices.Tools;
using Prism.Libraries.QuestionComposition.Data;
using Prism.Runtime.AES.Documents;
using Xunit;

namespace LanveRel.InformationSharing.Tests
{
    // A selection widget bound to a CSV source on a dashboard sheet.
    public class ScopeSelectionJobTests
    {
        // Job: the picker on the sheet of a pivot of Amount by Region, bound as the data editor
        // applies its panels: choosing East among the members its query brings narrows the pivot
        // to East.
        [Fact]
        public void PickerChoice_NarrowsPivotOnSheet()
        {
            var app = SharingApp.Start();
            app.Run(() =>
            {
                DocumentGenerationJobTests.RegisterWidgets();
                DataSourceDocument dsd;
                var pivot = DataViewJobTests.SalesPivot(app, out dsd);
                var picker = Dashboards.AddWidget<MembersComboBoxDocument>((SheetDocument)pivot.Parent, 0);
                var panels = picker.Panels;
                panels.First(p => p.Type == PanelType.Rows).Sets.Add(dsd.DataSource.Dimensions.Cast<IDimension>().First(d => d.Caption == "Region").CreateAllMembersSet());
                var bind = (BatchUpdateWidgetDataCommand)picker.CreateContextCommand(BatchUpdateWidgetDataCommand.key);
                SharingApp.Execute(bind, () => bind.Execute(panels, dsd.DID));
                SharingApp.WaitFor(() => picker.Set.HasMembers && picker.Set.Members.Parameters[0].IsAssigned && !pivot.IntelliApp.QueryManager.QueryThread.IsQuerying, "the picker has no members");
                picker.SelectMembers(picker.Set.Members.Parameters[0].Value.OfType<IMember>().Where(m => m.Caption == "East").ToArray(), true);
                DataViewJobTests.Filled(pivot, "|Amount;Region|Amount;East|15");
            });
        }
    }
}
