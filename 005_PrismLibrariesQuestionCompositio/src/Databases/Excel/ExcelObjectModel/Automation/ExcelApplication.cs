using System;
using System.Runtime.InteropServices;
using Prism.Runtime.Common.Office.Excel.Automation;

namespace Prism.Libraries.QuestionComposition.Databases.Excel.ExcelObjectModel.Automation
{
    /// <summary>
    /// An Excel application driven through COM automation (late bound), which opens the workbooks
    /// of the Excel 2007 source.
    /// </summary>
    public class ExcelApplication : ExcelComObjectWrapper
    {
        /// <summary>
        /// Starts a new instance of the application registered under the ProgID, for example
        /// "Excel.Application". Creating it fails when Excel is not installed.
        /// </summary>
        public ExcelApplication(string progId)
            : base(progId)
        {
        }

        private ExcelApplication(object comObject)
            : base(comObject)
        {
        }

        /// <summary>
        /// Finds a running Excel that has the file open. With no running Excel, or none holding
        /// the file, both out values are null and the result is false.
        /// </summary>
        public static bool TryGetRunningInstance(string fileName, out ExcelApplication application, out ExcelWorkbook workbook)
        {
            application = null;
            workbook = null;

            object running;
            try
            {
                running = Marshal.GetActiveObject("Excel.Application");
            }
            catch (Exception)
            {
                return false;
            }

            ExcelApplication app = new ExcelApplication(running);
            object workbooks = XLGetProperty(running, "Workbooks");
            int count = Convert.ToInt32(XLGetProperty(workbooks, "Count"));
            // Workbooks are numbered from 1 in Excel.
            for (int i = 1; i <= count; i++)
            {
                object book = XLGetProperty(workbooks, "Item", i);
                if (string.Equals((string)XLGetProperty(book, "FullName"), fileName, StringComparison.OrdinalIgnoreCase))
                {
                    Marshal.ReleaseComObject(workbooks);
                    application = app;
                    workbook = new ExcelWorkbook(book);
                    return true;
                }
                Marshal.ReleaseComObject(book);
            }

            Marshal.ReleaseComObject(workbooks);
            app.Dispose();
            return false;
        }

        /// <summary>
        /// Opens the workbook file read-only, with its password when one is given.
        /// </summary>
        public ExcelWorkbook OpenWorkbook(string fileName, string password)
        {
            object workbooks = GetProperty("Workbooks");
            object book = InExcelCulture(() => workbooks.GetType().InvokeMember("Open", System.Reflection.BindingFlags.InvokeMethod, null, workbooks,
                new object[] { fileName, 0, true, Type.Missing, string.IsNullOrEmpty(password) ? Type.Missing : password }));
            Marshal.ReleaseComObject(workbooks);
            return new ExcelWorkbook(book);
        }

        /// <summary>
        /// Closes the application.
        /// </summary>
        public void Quit()
        {
            InvokeMethod("Quit");
        }
    }
}
