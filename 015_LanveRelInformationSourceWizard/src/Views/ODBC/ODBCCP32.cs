using System;
using System.Runtime.InteropServices;

namespace LanveRel.InformationSourceWizard.Views.ODBC
{
    /// <summary>
    /// The ODBC installer API (odbccp32.dll): opens the native "Create New Data Source" dialog.
    /// </summary>
    internal class ODBCCP32
    {
        [DllImport("ODBCCP32.DLL", CharSet = CharSet.Unicode)]
        private static extern bool SQLCreateDataSource(IntPtr hwndParent, string lpszDSN);

        /// <summary>True when the user created a data source (dialog closed with OK).</summary>
        public bool CreateDatasource(IntPtr hwndParent, string suggestedName)
        {
            return SQLCreateDataSource(hwndParent, suggestedName);
        }
    }
}
