using System;
using System.Linq;
using System.Windows.Forms;
using LanveRel.InformationSharing.Documents;
using LanveRel.InformationSharing.Views.PageSettings;
using LanveRel.Visualization.Canvas;
using Prism.Runtime.AES.Documents;
using Prism.Runtime.AES.Views;
using Xunit;

namespace LanveRel.InformationSharing.Tests
{
    // The WinForms views and dialogs of the dashboard, each opened by the command or menu that opens it,
    // on a new dashboard, and driven as the user would.
    [Collection("Views")]
    public class ViewsTests
    {
        static T Find<T>(IFloatingView view, string name) where T : Control
        {
            return (T)((Control)view).Controls.Find(name, true).Single();
        }

        static void Drive(Action<IFloatingView> driver)
        {
            ViewsTestViewHandler.DriverError = null;
            ViewsTestViewHandler.Driver = driver;
        }

        static void Check()
        {
            if (ViewsTestViewHandler.DriverError != null) throw new Exception("driver", ViewsTestViewHandler.DriverError);
        }

        // Job: page setup - the sheet's page settings dialog turns the page to landscape on OK.
        [Fact]
        public void PageSettings_OkStoresTheOrientationOnTheSheet()
        {
            var doc = ViewsTestApp.NewDocument();
            var sheet = (SheetDocument)doc.Children[0];
            Assert.Equal(PageOrientation.Portrait, sheet.SizeSettings.PageOrientation);

            Drive(view =>
            {
                Find<RadioButton>(view, "_landscapeButton").Checked = true;
                Find<Button>(view, "_okButton").PerformClick();
            });
            sheet.CreateContextCommand("PageDocument_ShowPageSettings").Execute();
            Check();

            Assert.IsType<PageSettingsView>(ViewsTestViewHandler.LastShown);
            Assert.Equal(PageOrientation.Landscape, sheet.SizeSettings.PageOrientation);
        }
    }
}
