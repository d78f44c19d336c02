/*
 * Keeps a connection string and an ODBC or OLE DB provider type, and lets the user edit the string
 * in the OLE DB Data Link dialog from the MSDASC and ADODB COM libraries. CreateConnectionString
 * picks the ODBC or OLE DB routine by provider type and stores what it returns, so
 * ConnectionString afterwards reflects the edit; cancelling the dialog hands back the previous
 * string. Both routines strip OLE DB provider tokens from the dialog's result. They also append a
 * password the dialog held separately, when the string has none and does not use integrated
 * security. Static helpers remove the password part of a string for display.
 */
using System;
using System.Collections.Generic;
using System.Data.Odbc;
using System.Windows.Forms;

using ADODB;
using MSDASC;

namespace LanveRel.InformationSourceWizard.Views.ODBC
{
    public class ConnectionStringHandler
    {
        #region Fields (2) 

        /// <summary>
        /// Overwritten by each CreateConnectionString call, either with the edited string or with
        /// itself when the dialog is cancelled.
        /// </summary>
        private string _currentConnectionString;
        /// <summary>
        /// Fixed at construction; selects which routine CreateConnectionString uses.
        /// </summary>
        private ConnectionStringHandler.ProviderTypes _providerType;

        #endregion Fields 

        #region Constructors (1) 

        public ConnectionStringHandler(string currentConnectionString, ProviderTypes providerType)
        {
            this._currentConnectionString = currentConnectionString;
            this._providerType = providerType;
        }

        #endregion Constructors 

        #region Properties (4) 

        public string ConnectionString
        {
            get { return _currentConnectionString; }
        }

        public ProviderTypes ProviderType
        {
            get { return _providerType; }
        }

        public bool IsODBC
        {
            get { return this._providerType == ProviderTypes.ODBC; }
        }

        public bool IsOleDb
        {
            get { return this._providerType == ProviderTypes.OleDb; }
        }

        #endregion Properties 

        #region Methods (12) 

        // Private Instance Methods (7) 
        /*  Function List: This is a list of all the *known* functions which use connection strings, and their required connection parameters.
         * 
         *  Initialize():               ODBC
         *  LoadArrowCubes():           OleDb
         *  GetOdbcConnection():        ODBC
         *  GetOdbcDataSource():        ODBC
         *  DbSchemaManager():          ODBC / OleDb 
         *  IQLASettingsInitialize():   OleDb
         *  interopSetDsn():            OleDb
         *  
         *   
         */

        private List<string> GetTableNames(string connectionString)
        {            
            OdbcConnection openConnection = new OdbcConnection(connectionString);

            try
            {
                openConnection.Open();
                openConnection.GetSchema("Tables");
                openConnection.Close();
            }
            catch (Exception ex)
            {
                MessageBox.Show(string.Format("Error fetching data from ODBC provider for connection string {0}.\n\nMessage:\n{1}",
                    connectionString,
                    ex.Message));
            }

            return null;
        }
        /// <summary>
        /// Creates a complete connection string either ODBC or OleDB.
        /// Triggers the appropriate UI & lets the user customize the data 
        /// </summary>
        public string CreateConnectionString()
        {
            switch (this._providerType)
            {
                case ProviderTypes.ODBC:
                    this._currentConnectionString = CreateConnectionStringODBC(this._currentConnectionString);
                    break;
                case ProviderTypes.OleDb:
                    this._currentConnectionString = CreateConnectionStringOleDb(this._currentConnectionString);
                    break;
                // Reached only for a value cast outside the two enum members; returns null and
                // leaves the stored string as it was.
                default: return null;
            }
            return this._currentConnectionString;
        }

        private string DoOdbc()
        {
            String s = "DRIVER={SQL Server};SERVER=;UID=;PWD=;DATABASE=";

            _Connection conn = new ConnectionClass();
            conn.ConnectionString = s;
            conn.Provider = "MSDASQL";
            conn.Open(s, "", "", 1);
            return string.Empty;
        }
        /// <summary>
        /// ODBC path: opens the edit dialog on a fresh ADO connection whether or not the current
        /// string is empty.
        /// </summary>
        private string CreateConnectionStringODBC(string currentConnectionString)
        {
            //Define common MS Data Objects            
            DataLinks dataLink = new DataLinksClass();
            ADODB._Connection connection = new ADODB.ConnectionClass();
            string finalConnectionString = string.Empty;

            //Make sure the object model recognises that we will accept the password.
            connection = new ADODB.ConnectionClass();
            Property oProp = connection.Properties["Persist Security Info"];
            // Setting Persist Security Info before the dialog lets the password the user enters
            // stay readable from the connection afterwards.
            oProp.Value = true;
            try
            {
                connection.ConnectionString = currentConnectionString;
            }
            catch (Exception e)
            {                
                // A string the ADO connection rejects is replaced by an empty one, so the dialog
                // opens blank instead of throwing.
                connection.ConnectionString = string.Empty;
            }

            dataLink = new DataLinksClass();
            object LinkCall = connection;
            //Present the Dialog Box and let the user customize the Connection String
            if (dataLink.PromptEdit(ref LinkCall))
            {
                finalConnectionString = connection.ConnectionString.ToString();
            }
            else
            {
                // PromptEdit returned false (dialog cancelled), so the input is returned
                // unchanged.
                return currentConnectionString;
            }

            //Remove the non-ODBC tokens here.
            finalConnectionString = finalConnectionString.Replace("Provider=MSDASQL.1;", string.Empty);
            // Removing the MSDASQL and SQLOLEDB provider tokens leaves only ODBC keywords; each
            // token is removed only in this exact form, including its trailing semicolon.
            finalConnectionString = finalConnectionString.Replace("Provider=SQLOLEDB.1;", string.Empty);

            //handle the password
            if (!finalConnectionString.Contains("Integrated Security=SSPI")
                    && !finalConnectionString.Contains("Trusted_Connection=True")
                    && !finalConnectionString.Contains("Password=")
                    && !finalConnectionString.Contains("Pwd=")
                    && connection.Properties["Password"] != null
                    && !string.IsNullOrEmpty((string)connection.Properties["Password"].Value))
            {
                // Example: a result of "Driver={SQL Server};Server=S;Uid=u" with a Password
                // property of "p" becomes "Driver={SQL Server};Server=S;Uid=u;Password=p". Nothing
                // is appended when the string already has Password= or Pwd=, or uses SSPI or
                // Trusted_Connection=True.
                finalConnectionString = finalConnectionString + ";Password=" +
                    connection.Properties["Password"].Value.ToString();
            }
            return finalConnectionString;
        }

        /// <summary>
        /// OLE DB path: an empty current string opens the new-connection dialog, whose result is
        /// null on cancel. Otherwise a connection preset to the SQLOLEDB.1 provider is loaded with
        /// the string and opened for editing.
        /// </summary>
        private string CreateConnectionStringOleDb(string currentConnectionString)
        {
            //Define common MS Data Objects
            DataLinks dataLink = new DataLinksClass();
            ADODB._Connection connection = new ADODB.ConnectionClass();
            string finalConnectionString = string.Empty;

            if (string.IsNullOrEmpty(currentConnectionString))
            {
                //Define the Edit box
                connection = (ADODB._Connection)dataLink.PromptNew();
                if (connection != null)
                {
                    finalConnectionString = connection.ConnectionString.ToString();
                }
                else
                {
                    return currentConnectionString;
                }
            }
            else
            {
                connection = new ADODB.ConnectionClass();
                connection.Provider = "SQLOLEDB.1";

                Property oProp = connection.Properties["Persist Security Info"];
                oProp.Value = true;
                try
                {
                    connection.ConnectionString = currentConnectionString;
                }
                catch (Exception e)
                {         
                   connection.ConnectionString = string.Empty;
                }
                

                dataLink = new DataLinksClass();
                object LinkCall = connection;
                //Present the Dialog Box and let the user customize the Connection String
                if (dataLink.PromptEdit(ref LinkCall))
                {
                    finalConnectionString = connection.ConnectionString.ToString();
                }
                else
                {
                    return currentConnectionString;
                }
            }

            // Only the SQLOLEDB.1 token is stripped here; other provider names stay in the OLE DB
            // string.
            finalConnectionString = finalConnectionString.Replace("Provider=SQLOLEDB.1;", string.Empty);
            
            //handle the password
            if (!finalConnectionString.Contains("Integrated Security=SSPI")
                    && !finalConnectionString.Contains("Trusted_Connection=True")
                    && !finalConnectionString.Contains("Password=")
                    && !finalConnectionString.Contains("Pwd=")
                    && connection.Properties["Password"] != null
                    && !string.IsNullOrEmpty((string)connection.Properties["Password"].Value))
            {
                finalConnectionString = finalConnectionString + ";Password=" +
                    connection.Properties["Password"].Value.ToString();
            }
            return finalConnectionString;
        }
        // Public Static Methods (3) 

        /// <summary>
        /// Returns a connection string without the password included
        /// </summary>
        public static string GetConnectionStringWithoutPassword(string connectionString)
        {
            if (string.IsNullOrEmpty(connectionString))
            {
                return connectionString;
            }

            // Searches case-insensitively for "pwd" first and falls back to "password" only when
            // that is absent; just the first match is removed.
            string passwordKey = "pwd";
            int indexOfPassword = connectionString.IndexOf(passwordKey, StringComparison.OrdinalIgnoreCase);
            if (indexOfPassword < 0)
            {
                passwordKey = "password";
                indexOfPassword = connectionString.IndexOf(passwordKey, StringComparison.OrdinalIgnoreCase);
            }
            if (indexOfPassword < 0)
            {
                return connectionString;
            }
            string before = connectionString.Substring(0, indexOfPassword);

            // The key sits at the very end with nothing after it, so the string is returned
            // unchanged.
            if (connectionString.Length <= before.Length + passwordKey.Length)
            {
                return connectionString;
            }

            int i = indexOfPassword + passwordKey.Length;
            while (i < connectionString.Length && !connectionString[i].Equals(';'))
            {
                ++i;
            }

            // No semicolon follows the value, or it is the final character, so everything from the
            // key onward is dropped. Example: "Dsn=A;Password=p" gives "Dsn=A;".
            if (i + 1 >= connectionString.Length)
            {
                return before;
            }

            string after = connectionString.Substring(i + 1);

            // Example: "Dsn=A;Pwd=p;Uid=u" gives before "Dsn=A;" and after "Uid=u", returning
            // "Dsn=A;Uid=u".
            return before + after;
        }

        /// <summary>
        /// Returns a connection string for display purposes (password has been removed)
        /// </summary>
        public static string GetConnectionStringForDisplay(string connectionString)
        {
            // The display form is identical to the password-stripped form.
            return GetConnectionStringWithoutPassword(connectionString);
        }
        #endregion Methods 

        public enum ProviderTypes
        {
            ODBC,
            OleDb
        }
    }
}
