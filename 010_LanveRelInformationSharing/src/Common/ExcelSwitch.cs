using System.Diagnostics;

namespace LanveRel.InformationSharing.Common
{
    /// <summary>
    /// Hands a dashboard over to Excel, where the add-in reads the XML between the "&amp;xml"
    /// markers of the file it is given.
    /// </summary>
    public class ExcelSwitch
    {
        /// <summary>
        /// Starts Excel on the file; fails as Process.Start does when Excel is not installed.
        /// </summary>
        public void SwitchToExcel(string filePath)
        {
            Process.Start(new ProcessStartInfo("excel.exe", "\"" + filePath + "\"") { UseShellExecute = true });
        }
    }
}
