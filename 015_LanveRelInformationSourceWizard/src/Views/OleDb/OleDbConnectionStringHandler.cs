/*
 * Shows the OLE DB data link dialog, owned by the given window, either blank for a new connection
 * or filled in from an existing string for editing, and returns the resulting connection string.
 * Cancelling gives an empty string. When the string carries no integrated security or password but
 * does name a user, the password is read from the connection's properties and appended. If no
 * password is found, the caller is told through the ref flag.
 */
using System;
using System.Windows.Forms;

using ADODB;
using MSDASC;

namespace LanveRel.InformationSourceWizard.Views.OleDb
{
    public class OleDbConnectionStringHandler
    {
        public OleDbConnectionStringHandler()
        {
        }

        public static string CreateConnectionString(IntPtr ownerWindow, string connectionString, ref bool isPasswordMissing)
        {
            MSDASC.DataLinks udlAPI = new MSDASC.DataLinksClass();
            // Giving the dialog an owner handle makes it modal to that window.
            udlAPI.hWnd = ownerWindow.ToInt32();
            ADODB._Connection connection = new ADODB.ConnectionClass();
            isPasswordMissing = false;

            if (string.IsNullOrEmpty(connectionString))
            {
                // Creating new connection.
                connection = (ADODB._Connection)udlAPI.PromptNew();
                // A null connection from the dialog gives an empty string, which ends the method
                // below.
                if (connection != null) { connectionString = connection.ConnectionString.ToString(); }
                else { connectionString = string.Empty; }
            }
            else
            {
                // Editing a connection.
                connection = new ADODB.ConnectionClass();
                connection.ConnectionString = connectionString;

                udlAPI = new MSDASC.DataLinksClass();
                object AdoConnection = connection;
                // PromptEdit returns false when the edit is not accepted, and that also yields an
                // empty result.
                if(udlAPI.PromptEdit(ref AdoConnection))
                { connectionString = connection.ConnectionString.ToString(); }
                else { connectionString = string.Empty; }
            }

            if (string.IsNullOrEmpty(connectionString)) { return string.Empty; }

            // Integrated authentication or an explicit password means there is nothing to add.
            if (connectionString.Contains("Integrated Security=SSPI") || connectionString.Contains("Trusted_Connection=True") || connectionString.Contains("Password=") || connectionString.Contains("Pwd=")) { return connectionString; }

            // Without a user ID no password is expected, so the string is returned as is.
            if (connection.Properties["User ID"] == null || string.IsNullOrEmpty((string)connection.Properties["User ID"].Value)) { return connectionString; }

            if (connection.Properties["Password"] != null && !string.IsNullOrEmpty((string)connection.Properties["Password"].Value))
            {
                // Password is specified.
                connectionString += ";Password=" + connection.Properties["Password"].Value.ToString();
            }
            else
            {
                // A user ID with no password leaves the string unchanged but raises the flag.
                isPasswordMissing = true;
            }

            return connectionString;
        }

        /// <summary>
        /// Starts from an empty string, which selects the new-connection path.
        /// </summary>
        public static string CreateConnectionString(IntPtr ownerWindow, ref bool isPasswordMissing)
        {
            return CreateConnectionString(ownerWindow, string.Empty, ref isPasswordMissing);
        }
    }
}
